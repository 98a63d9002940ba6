namespace Implementationen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ElvoNex;
    using ElvoNex.Datenzugriff;

    using GlobaleDefinitionen;
    using GlobaleDefinitionen.Extensions;


    /// <summary>
    ///     Die <see cref="PmapImplementation" /> Klasse.
    /// </summary>
    public class PmapImplementation : ImplementationenBasis<Pmap, IPmapMapper>, IPmapService
    {
        #region Fields

        ///<summary>
        ///     Die Serverparameter für Aktions-Artikel mit pmap_key_pmap
        ///</summary>
        private ServerParameter _ServerParameter;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initialisiert eine neue Instanz der <see cref="PmapImplementation" /> Klasse.
        /// </summary>
        public PmapImplementation()
            : base(new PmapMapper())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PmapImplementation"/> Klasse.
        /// </summary>
        /// <param name="mapper">
        /// Der Pma Mapper
        /// </param>
        public PmapImplementation(IPmapMapper mapper)
            : base(mapper)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PmapImplementation"/> Klasse.
        /// </summary>
        /// <param name="mapper">
        /// Der Pma Mapper
        /// </param>
        /// <param name="sessionFactory">
        /// Die Session Factory
        /// </param>
        public PmapImplementation(IPmapMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Die SpeichereListe.
        /// </summary>
        /// <param name="serverParameter">
        ///     Die ServerParameter.
        /// </param>
        /// <param name="liste">
        ///     Die Pma Positionsliste.
        /// </param>
        /// <returns>
        ///     Ein <see cref="FehlerObjekt" />.
        /// </returns>
        public override FehlerObjekt SpeichereListe(ServerParameter serverParameter, IList<Pmap> liste)
        {
            // Any exception from the checks or from saving is logged and returned as
            // SpeichernFehlgeschlagen, so callers never receive an exception from this method.
            try
            {
                this._PruefeParameter(serverParameter, liste);

                return this._SpeichereListe(liste);
            }
            catch (Exception ex)
            {
                // serverParameter can be null here, because its own ArgumentNullException ends up
                // in this handler. The log entry then gets an empty user id.
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");

                return new FehlerObjekt(FehlerNummer.SpeichernFehlgeschlagen);
            }
        }

        ///<summary>
        ///     Die ErmittleMaxKeyPmap.
        ///</summary>
        ///<param name="serverParameter">
        ///     Der ServerParameter.
        ///</param>
        ///<param name="aktion">
        ///     Die Pma Aktion.
        ///</param>
        ///<returns>
        ///     Ein <see cref="int" />.
        ///</returns> 
        public int ErmittleMaxKeyPmap(ServerParameter serverParameter, Pmak aktion)
        {
            return this.Mapper.ErmittleMaxKeyPmap(serverParameter, aktion);
        }

        /// <summary>
        ///     Die KopierePositionen.
        /// </summary>
        /// <param name="serverParameter">
        ///     Die ServerParameter.
        /// </param>
        /// <param name="keyPmakKopieVon">
        ///     Der KeyPmak KopierePositionen Von.
        /// </param>
        /// <param name="keyPmak">
        ///     Der KeyPmak.
        /// </param>
        /// <returns>
        ///     Ein <see cref="FehlerObjekt" />.
        /// </returns>
        public FehlerObjekt KopierePositionen(ServerParameter serverParameter, int keyPmakKopieVon, int keyPmak)
        {
            return this.Mapper.KopierePositionen(serverParameter, keyPmakKopieVon, keyPmak);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Die _PruefeParameter.
        /// </summary>
        /// <param name="serverParameter">
        ///     Die ServerParameter.
        /// </param>
        /// <param name="liste">
        ///     Die Pma Positionsliste.
        /// </param>
        private void _PruefeParameter(ServerParameter serverParameter, IList<Pmap> liste)
        {
            // The server parameter is checked and stored first, because the delete and save steps
            // read it from the field.
            this._PruefeServerParameter(serverParameter);
            this._PruefeBelegPositionen(liste);
        }

        /// <summary>
        ///     Die _PruefeServerParameter.
        /// </summary>
        /// <param name="serverParameter">
        ///     Die ServerParamter.
        /// </param>
        private void _PruefeServerParameter(ServerParameter serverParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            // Kept as instance state for _LoescheListe and _SpeichereVeraenderteInListe. It
            // therefore holds the parameter of the last SpeichereListe call on this instance.
            this._ServerParameter = serverParameter;
        }

        /// <summary>
        ///     Die _PruefeBelegPositionen.
        /// </summary>
        /// <param name="liste">
        ///     Die Pma Positionsliste.
        /// </param>
        private void _PruefeBelegPositionen(IEnumerable<Pmap> liste)
        {
        }

        /// <summary>
        /// Die _SpeichereListe.
        /// </summary>
        /// <param name="positionen">
        /// Die Pma Positionsliste.
        /// </param>
        /// <returns>
        /// Ein <see cref="FehlerObjekt"/>.
        /// </returns>
        private FehlerObjekt _SpeichereListe(IEnumerable<Pmap> positionen)
        {
            FehlerObjekt rueckgabe = new FehlerObjekt();

            // Deletions run before the remaining positions are saved. A failed delete does not
            // stop the save; errors of both steps are collected in the one returned FehlerObjekt.
            FehlerObjekt geloeschteGespeichert = this._LoescheListe(positionen);

            // Only results that report errors are merged; a null or error-free result adds
            // nothing.
            if (geloeschteGespeichert != null && geloeschteGespeichert.HatFehler())
            {
                rueckgabe.AddRange(geloeschteGespeichert);
            }

            FehlerObjekt veraenderteGespeichert = this._SpeichereVeraenderteInListe(positionen);

            if (veraenderteGespeichert != null && veraenderteGespeichert.HatFehler())
            {
                rueckgabe.AddRange(veraenderteGespeichert);
            }

            return rueckgabe;
        }

        /// <summary>
        /// Die _LoescheListe.
        /// </summary>
        /// <param name="positionen">
        /// Die Pma Positionsliste.
        /// </param>
        /// <returns>
        /// Ein <see cref="FehlerObjekt"/>.
        /// </returns>
        private FehlerObjekt _LoescheListe(IEnumerable<Pmap> positionen)
        {
            // Where is deferred, so the status filter runs again for Any and for each use inside
            // _ErstelleLoeschfilter.
            var geloeschte = positionen.Where(x => x.Status == ElementStatus.Geloescht);

            if (geloeschte == null || !geloeschte.Any())
            {
                return new FehlerObjekt();
            }
            
            // All deleted positions are removed with one filtered delete rather than one call per
            // position.
            this.Mapper.LoescheFuerFilter(this._ServerParameter, this._ErstelleLoeschfilter(geloeschte));

            return this.Mapper.AktuelleFehlermeldungen;
        }

        /// <summary>
        /// Die _SpeichereVeraenderteInListe.
        /// </summary>
        /// <param name="positionen">
        /// Die Pma Positionsliste.
        /// </param>
        /// <returns>
        /// Ein <see cref="FehlerObjekt"/>.
        /// </returns>
        private FehlerObjekt _SpeichereVeraenderteInListe(IEnumerable<Pmap> positionen)
        {
            // Every position not marked Geloescht is handed to the mapper, whatever its other
            // status. ToList fixes that set before the call.
            var veraenderte = positionen.Where(x => x.Status != ElementStatus.Geloescht);

            if (veraenderte == null || !veraenderte.Any())
            {
                return new FehlerObjekt();
            }

            this.Mapper.SpeichereListe(this._ServerParameter, veraenderte.ToList());

            return this.Mapper.AktuelleFehlermeldungen;
        }

        /// <summary>
        /// Die _ErstelleLoeschfilter.
        /// </summary>
        /// <param name="geloeschte">
        /// Die zu löschenden Positionen.
        /// </param>
        /// <returns>
        /// Eine Liste an <see cref="Filterkriterium"/>.
        /// </returns>
        private List<Filterkriterium> _ErstelleLoeschfilter(IEnumerable<Pmap> geloeschte)
        {
            // The keys are joined into one comma-separated string for the SelectIn criterion, e.g.
            // keys 4 and 9 give "4, 9, " and then "4, 9".
            var keyPmap = geloeschte.Aggregate(string.Empty, (current, pmap) => current + pmap.pmap_key_pmap + ", ");

            keyPmap = keyPmap.EntferneAmEnde(", ");

            return new List<Filterkriterium>
                      {
                          new Filterkriterium
                              {
                                  // The pmak key is taken from the first deleted position only, so
                                  // all deleted positions in one call are expected to share it.
                                  // Positions of another pmak are not matched by this filter.
                                  Tabellenfeld = "pmap_key_pmak",
                                  Operator = Operator.Gleich, 
                                  Filtertyp = Filtertyp.UND,
                                  Wert = geloeschte.First().pmap_key_pmak
                              },
                          new Filterkriterium
                              {
                                  Tabellenfeld = "pmap_key_pmap",
                                  Operator = Operator.SelectIn, 
                                  Filtertyp = Filtertyp.UND,
                                  Wert = keyPmap
                              }
                      };
        }
        #endregion

    }
}
