/*
 * Gathers the data for a customer letter about a return. HoleDatenFuer checks and stores the
 * parameters, prepares the mapper, resets the error object and result, then loads the text modules
 * of category retoure into the text helper before loading the letter data by KeyRvwp. The
 * post-processing loads the logo image and has the helper build the address, standard fields,
 * document texts and voucher text from that list. Failures in the loading steps are logged and
 * collected in Fehler, and the caller then gets an empty KundenanschreibenReportdaten rather than
 * null.
 */
namespace Implementationen
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using ElvoNex.Datenzugriff;

    using ElvoNex.GlobaleDefinitionen;

    using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Helper;
    using GlobaleDefinitionen;
    using ElvoNex.Implementationen.Artikelverwaltung;

    /// <summary>
    /// Die Retourenkundenanschreibendaten-Implementation.
    /// </summary>
    public class RetourenKundenanschreibenImplemantation : ImplementationenBasis<KundenanschreibenReportdaten, IRetourenKundenanschreibenMapper>, IRetourenKundenanschreibenService
    {
        #region Felder

        private readonly IRetourenKundenanschreibenBelegTextHelper _KundenanschreibenBelegTextHelper;

        private readonly ITbstService _TbstService;

        private readonly IImageHelper _ImageHelper;

        /// <summary>
        /// Result of the current call; replaced in _Init and then by the first mapped record.
        /// </summary>
        private KundenanschreibenReportdaten _KundenanschreibenReportdaten;

        private ServerParameter _ServerParameter;

        private RetourenKundenanschreibenBelegparameter _KundenanschreibenBelegparameter;

        #endregion
        #region Eigenschaften

        /// <summary>
        /// Ein Fehlerobjekt.
        /// </summary>
        public FehlerObjekt Fehler { get; private set; }

        #endregion
        #region Konstruktoren

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public RetourenKundenanschreibenImplemantation()
            : this(
                null, 
                new DbSessionFactory(), 
                new ImageHelper(), 
                new RetourenKundenanschreibenBelegTextHelper(),
                Fabriken.StammdatenFabrik.Invoke().Erzeuge<ITbstService>())
        {
            // The mapper is passed as null here; _Erzeuge is assigned the factory method for
            // IRetourenKundenanschreibenMapper instead.
            _Erzeuge = ArtikelverwaltungFabrik.Erzeuge<IRetourenKundenanschreibenMapper>;
        }

        /// <summary>
        /// Konstruktor mit Abhängigkeiten.
        /// </summary>
        public RetourenKundenanschreibenImplemantation(
            IRetourenKundenanschreibenMapper mapper, 
            IDbSessionFactory sessionFactory, 
            IImageHelper imageHelper,
            IRetourenKundenanschreibenBelegTextHelper kundenanschreibenBelegTextHelper,
            ITbstService tbstService)
            : base(mapper, sessionFactory)
        {
            _ImageHelper = imageHelper;
            _KundenanschreibenBelegTextHelper = kundenanschreibenBelegTextHelper;
            _TbstService = tbstService;
        }

        #endregion
        #region IRetourenKundenanschreibenService Membres

        /// <summary>
        /// Stellt die Daten für einen RetourenKundenanschreiben zur Verfügung.
        /// </summary>
        /// <param name="serverParameter">Die Serverparameter</param>
        /// <param name="parameter">Die RetourenKundenanschreibenBelegparameter</param>
        /// <returns>
        /// Die Kundenanschreibendaten.
        /// </returns>
        public KundenanschreibenReportdaten HoleDatenFuer(ServerParameter serverParameter, RetourenKundenanschreibenBelegparameter parameter)
        {
            // Null arguments throw ArgumentNullException to the caller; they do not become Fehler
            // entries, because Fehler is only recreated afterwards.
            _PruefeParameter(serverParameter, parameter);
            _ErstelleBenoetigtenMapper(serverParameter);
            // Resets Fehler and the result for this call; Fehler keeps the outcome until the next
            // call.
            _Init();

            // Text modules must be loaded first: the text resolution inside _HoleDaten works on
            // the list this step hands to the helper.
            _HoleTextbausteine();

            if (Fehler.HatFehler())
            {
                // On error a new empty object is returned; the details are only in the Fehler
                // property.
                return new KundenanschreibenReportdaten();
            }

            _HoleDaten();

            if (Fehler.HatFehler())
            {
                return new KundenanschreibenReportdaten();
            }
            
            return _KundenanschreibenReportdaten;
        }

        #endregion

        private void _Init()
        {
            Fehler = new FehlerObjekt();
            _KundenanschreibenReportdaten = new KundenanschreibenReportdaten();
        }

        private void _HoleDaten()
        {
            try
            {
                // Filter: rvwp_key_rvwp equals the KeyRvwp of the request parameter.
                var filters = Filterkriterium.FilterkriterienFuer(Filtertyp.PosServer, Operator.Gleich, 
                    "rvwp_key_rvwp", _KundenanschreibenBelegparameter.KeyRvwp);

                var liste = Mapper.HoleAlleFuerFilter(_ServerParameter, filters);
                // A null or empty result is turned into a DataException, which the catch below
                // records like any other failure.
                if (liste == null || !liste.Any())
                {
                    throw new DataException(string.Format("RetourenKundenanschreibenImplemantation: Keine RetourenKundenanschreibendaten für {0}", _KundenanschreibenBelegparameter.KeyRvwp));
                }

                // Only the first record is used; further matches are ignored.
                _KundenanschreibenReportdaten = liste.FirstOrDefault();
                _DatenNachbearbeiten();
            }
            catch(Exception ex)
            {
                // Logged with the user id from the server parameters; the message also goes into
                // Fehler, so HoleDatenFuer returns the empty result.
                ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "IPOS");
                Fehler.Add(ex.Message, null);
            }
        }

        private void _DatenNachbearbeiten()
        {
            // Loads the logo, then resolves the texts, both on the same result object.
            _LogoHolen();
            _BelegetexteUndTextbausteineAufloesen();
        }

        private void _LogoHolen()
        {
            // Without a file name the Logo field keeps whatever the mapper set.
            if (!string.IsNullOrEmpty(_KundenanschreibenReportdaten.LogoDateiname))
            {
                _KundenanschreibenReportdaten.Logo = _ImageHelper.ReadImageFile(_KundenanschreibenReportdaten.LogoDateiname);
            }
        }

        private void _BelegetexteUndTextbausteineAufloesen()
        {
            _KundenanschreibenBelegTextHelper.ErstelleKundenAdresseAus(_KundenanschreibenReportdaten);
            _KundenanschreibenBelegTextHelper.StandartTextFelderFuellen(_KundenanschreibenReportdaten);
            _KundenanschreibenBelegTextHelper.BelegTexteAufloesen(_KundenanschreibenReportdaten);

            // The text for the placeholder [Gutschein] is looked up separately and stored in its
            // own report field.
            _KundenanschreibenReportdaten.Gutscheintextbaustein = 
                _KundenanschreibenBelegTextHelper.LiefereText("[Gutschein]");
        }

        private void _HoleTextbausteine()
        {
            try
            {
                // Loads every text module whose tbst_kategorie equals retoure.
                List<Filterkriterium> filters = Filterkriterium.FilterkriterienFuer(Filtertyp.PosServer, Operator.Gleich,
                                               "tbst_kategorie",
                                               "retoure");

                var liste = _TbstService.HoleAlleFuerFilter(_ServerParameter, filters);
                // Missing modules count as an error, so no letter is built without texts.
                if (liste == null || !liste.Any())
                {
                    throw new DataException("RetourenKundenanschreibenImplemantation: Keine RetourenTextbausteine");
                }

                // Replaces the helper's list on each call; the helper instance lives as long as
                // this object, so each call reloads it.
                _KundenanschreibenBelegTextHelper.TextbausteinListe = liste;
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "IPOS");
                Fehler.Add(ex.Message, null);
            }
        }

        private void _PruefeParameter(ServerParameter serverParameter, RetourenKundenanschreibenBelegparameter parameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            // in Member speichern - zur Verwendung mit fkt. IMapper<T>.HoleAlleFuer, wo man diese Parameter an Mapper weitergibt
            _KundenanschreibenBelegparameter = parameter;
            _ServerParameter = serverParameter;
        }
    }
}
