/*
 * Reads and updates Aaus execution records, mainly to clear or assign storage locations. Each
 * location change first writes to the database through the mapper and then calls the
 * Lagerplatzaenderung executor with the old and new location. The executor is skipped when the
 * mapper already reported an error. The public location methods write detailed errors to the log
 * but return only a translated generic message. The remaining methods pass their arguments
 * straight to the mapper and return its result.
 */
namespace Implementationen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GlobaleDefinitionen;
    using ElvoNex;
    using ElvoNex.Datenzugriff;

    /// <summary>
    /// Implementierung für die <see cref="GlobaleDefinitionen.Aaus"/>
    /// Imiplementiert die Schnittstelle <see cref="GlobaleDefinitionen.IAausService"/>
    /// </summary>
    public class AausImplementation : ImplementationenBasis<Aaus, IAausMapper>, IAausService
    {
        /// <summary>
        /// Runs the follow-up work for a location change, given the old and new location; the
        /// convenience constructors create a default instance.
        /// </summary>
        private readonly ILagerplatzaenderungDurchfuehrer _LagerplatzaenderungDurchfuehrer;

        /// <summary>
        /// Initializes a new instance of the <see cref="AausImplementation"/> class.
        /// </summary>
        public AausImplementation()
            : this(DatenMapperFabrik.Erzeuge<IAausMapper>(), new LagerplatzaenderungDurchfuehrer())
        {
        }
        /// <summary>
        /// Takes both collaborators; the parameterless constructor gets the mapper from
        /// DatenMapperFabrik.
        /// </summary>
        public AausImplementation(IAausMapper mapper, ILagerplatzaenderungDurchfuehrer lagerplatzaenderungDurchfuehrer)
            : base(mapper)
        {
            _LagerplatzaenderungDurchfuehrer = lagerplatzaenderungDurchfuehrer;
        }

        /// <summary>
        /// convinience konstruktor
        /// </summary>
        /// <param name="mapper">AausMapper</param>
        public AausImplementation(IAausMapper mapper)
            : base(mapper)
        {
            _LagerplatzaenderungDurchfuehrer = new LagerplatzaenderungDurchfuehrer();
        }

        /// <summary>
        /// Konstruktor zum Testzweck, kann den der Mapper injiziert werden
        /// </summary>
        /// <param name="mapper">AausMapper</param>
        /// <param name="sessionFactory">SessionFactory.</param>
        public AausImplementation(IAausMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
            _LagerplatzaenderungDurchfuehrer = new LagerplatzaenderungDurchfuehrer();
        }

        /// <summary>
        /// Löscht den Lagerplatz an allen Artikeln, die diepen Lagerplatz darstellen
        /// </summary>
        /// <param name="serverParameter"><see cref="ServerParameter"/></param>
        /// <param name="lagerplatz">Lagerplatz</param>
        /// <returns>FehlerObjekt</returns>
        public FehlerObjekt LoescheLagerplatzFuerAlleArtikel(ServerParameter serverParameter,
            string lagerplatz)
        {
            List<Aaus> ausfuehrungen;
            string        eintrag;

            try
            {
                // Records are loaded before anything changes, so each one still holds its old
                // aaus_lagerplatz, which the helper passes on as the previous location.
                ausfuehrungen = _ErmittleArtikelZumLagerplatz(serverParameter, lagerplatz);
                var fehler = new FehlerObjekt();
                // Errors from every record are collected into one FehlerObjekt. The helper catches
                // its own exceptions, so a failure on one record does not stop the records after
                // it.
                ausfuehrungen.ForEach(aaus =>
                    fehler.AddRange(
                        _LoescheLagerplatzFuerEinenArtikel(serverParameter, aaus)));

                // The detailed errors go only to the log. The caller receives the generic
                // "VorgangFehlgeschlagen" text in the user's language.
                if (fehler.HatFehler())
                {
                    eintrag = string.Format("Fehler AausImplementation.LoescheLagerplatzFuerAlleArtikel : Lageplatz: {0} ", lagerplatz ?? string.Empty)
                        + fehler;
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, eintrag, serverParameter.UserId, "IPOS");

                    return new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"));

                }

                return fehler;
            }
            catch (Exception e)
            {
                // Exceptions raised outside the per-record helper, such as in the filter query,
                // end up here and get the same generic message.
                LogSchreiber.SchreibeException(e, serverParameter.UserId, "AausImplementation.LoescheLagerplatzFuerAlleArtikel");
                return new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"));
            }
        }

        private List<Aaus> _ErmittleArtikelZumLagerplatz(ServerParameter serverParameter,
            string lagerplatz)
        {
            return Mapper
                .HoleAlleFuerFilter(serverParameter,
                    _ErstelleAausFilterFuerDenLagerplatz(lagerplatz))
                .ToList();
        }

        /// <summary>
        /// Löscht den Lagerplatz von einer einzelnen Ausführung
        /// </summary>
        /// <param name="serverParameter">Serverparameter für den aktuellen Nutzer</param>
        /// <param name="keyAgru">Artikel KeyAagru</param>
        /// <param name="keyAaus">Ausführung KyaAaus</param>
        /// <returns>FehlerObjekt</returns>
        public FehlerObjekt LoescheLagerplatzFuerArtikel(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            string eintrag;
            try
            {
                // The record is read before clearing, because its current location is needed as
                // the old value for the follow-up update.
                Aaus urspruenglicheAusfuehrung = _HoleOriginalAusfuehrungFuer(serverParameter, keyAgru, keyAaus);
                FehlerObjekt fehler =
                    _LoescheLagerplatzFuerEinenArtikel(serverParameter, urspruenglicheAusfuehrung);

                if (fehler.HatFehler())
                {
                    eintrag = string.Format(
                        "Fehler AausImplementation.LoescheLagerplatzFuerArtikel : KeyAgru: {0} KeyAaus: {1} ",
                        keyAgru,
                        keyAaus)
                    + fehler;
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, eintrag, serverParameter.UserId, "IPOS");
                    return new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"));
                }
                return fehler;
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, serverParameter.UserId, "AausImplementation.LoescheLagerplatzFuerArtikel");
                return new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"));
            }
        }

        /// <summary>
        /// Clears the location in the database first and then reports the change to the executor
        /// with the old location and null as the new one. If the mapper returns an error, the
        /// executor is not called.
        /// </summary>
        private FehlerObjekt _LoescheLagerplatzFuerEinenArtikel(ServerParameter serverParameter,
            Aaus ausfuehrung)
        {
            try
            {
                FehlerObjekt fehler = Mapper.LoescheLagerplatzFuerArtikel(serverParameter,
                    ausfuehrung.aaus_key_agru, ausfuehrung.aaus_key_aaus);

                if (fehler.HatFehler())
                {
                    return fehler;
                }

                return _LagerplatzaenderungDurchfuehrer.Aktualisiere(serverParameter,
                    ausfuehrung.aaus_key_agru, ausfuehrung.aaus_key_aaus,
                    ausfuehrung.aaus_lagerplatz, null);
            }
            catch (Exception e)
            {

                // The full exception text becomes the error message, so the calling method can log
                // it along with its other errors.
                return new FehlerObjekt(e.ToString());
            }
        }

        /// <summary>
        /// Weist earu_Dispo bzw Zuweisung an
        /// </summary>
        /// <param name="serverParameter">aktueller Serverparameter</param>
        /// <param name="keyAgru">KeyAgru vom Artikel</param>
        /// <param name="keyAaus">KeyAaus der Ausführg</param>
        /// <param name="lagerplatz">neuer Lagerplatz</param>
        /// <returns>FehlerObjekt</returns>
        public FehlerObjekt OrdneArtikelLagerplatzZu(ServerParameter serverParameter, int keyAgru, byte keyAaus, string lagerplatz)
        {
            string eintrag;

            try
            {
                // The private method does the work; this wrapper only turns errors into a log
                // entry and the generic translated message.
                FehlerObjekt fehler = _OrdneArtikelLagerplatzZu(serverParameter, keyAgru, keyAaus, lagerplatz);
                if (fehler.HatFehler())
                {
                    eintrag = string.Format(
                        "Fehler AausImplementation.OrdneArtikelLagerplatzZu : KeyAgru: {0} KeyAaus: {1} Lageplatz: {2} ", keyAgru, keyAaus, lagerplatz ?? string.Empty)
                    + fehler;
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, eintrag, serverParameter.UserId, "IPOS");
                    return new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"));
                }
                return fehler;
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, serverParameter.UserId, "AausImplementation.OrdneArtikelLagerplatzZu");
                return new FehlerObjekt(_Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen"));
            }
        }

        private FehlerObjekt _OrdneArtikelLagerplatzZu(ServerParameter serverParameter, int keyAgru, byte keyAaus, string lagerplatz)
        {
            // This read must come before AktualisiereLagerplatz, which overwrites the value needed
            // as the old location.
            Aaus urspruenglicheAusfuehrung = _HoleOriginalAusfuehrungFuer(serverParameter, keyAgru, keyAaus);
                    
            FehlerObjekt fehler = Mapper.AktualisiereLagerplatz(serverParameter, keyAgru, keyAaus, lagerplatz);

            if (fehler.HatFehler())
            {
                return fehler;
            }

            // Example: a record at "A1" moved to "B2" is first written as "B2" by the mapper, and
            // the executor then receives "A1" as old and "B2" as new.
            return _LagerplatzaenderungDurchfuehrer.Aktualisiere(serverParameter, keyAgru, keyAaus, urspruenglicheAusfuehrung.aaus_lagerplatz, lagerplatz);
        }

        private Aaus _HoleOriginalAusfuehrungFuer(ServerParameter paramter, int keyAgru, byte keyAaus)
        {
            // The first record matching the key pair is used.
            return Mapper.HoleAlleFuerFilter(paramter,
                _ErstelleAausFilterEinenArtikel(keyAgru, keyAaus)).FirstOrDefault();
        }

        private IList<Filterkriterium> _ErstelleAausFilterFuerDenLagerplatz(string lagerplatz)
        {
            // A single equality criterion on the aaus_lagerplatz column.
            return Filterkriterium.FilterkriterienFuer(Filtertyp.Equal, Operator.Gleich,
                                       "aaus_lagerplatz", lagerplatz);
        }

        private IList<Filterkriterium> _ErstelleAausFilterEinenArtikel(int keyAgru, byte keyAaus)
        {
            // Two equality criteria, one on the article key and one on the execution key.
            return new List<Filterkriterium>()
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Equal, Operator.Gleich, "aaus_key_agru", keyAgru),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Equal, Operator.Gleich, "aaus_key_aaus", keyAaus)
                };
        }

        /// <summary>
        /// Aktualsiert nos_aktiv für den Artikel
        /// </summary>
        /// <param name="serverParameter"><see cref="ServerParameter"/></param>
        /// <param name="keyAaus">Ausführungschlüssel</param>
        /// <param name="keyAgru">Artikelschlüssel</param>
        /// <returns><see cref="GlobaleDefinitionen.FehlerObjekt"/></returns>
        public FehlerObjekt AktualisiereNosAktivFuer(ServerParameter serverParameter, byte keyAaus, int keyAgru)
        {
            // The public signature takes keyAaus before keyAgru, but the mapper call takes them in
            // the opposite order.
            return Mapper.SetzeNosAktivFuer(serverParameter, keyAgru, keyAaus);
        }

        /// <summary>
        /// Delegates directly and has no logging or exception handling, unlike the location
        /// methods.
        /// </summary>
        public FehlerObjekt SetzeNosAktivStatusFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus, bool status)
        {
            return Mapper.SetzeNosAktivStatusFuer(serverParameter, keyAgru, keyAaus, status);
        }

        /// <summary>
        /// Aktualisiert die Bildnamen in der Datenbank.
        /// </summary>
        /// <param name="serverParameter"><see cref="ServerParameter"/></param>
        /// <param name="keyAgru">Artikelschlüssel</param>
        /// <param name="keyAaus">Ausführungschlüssel</param>
        /// <param name="bildname">Bildname</param>
        /// <returns><see cref="GlobaleDefinitionen.FehlerObjekt"/></returns>
        public FehlerObjekt AktualisiereBildnamen(ServerParameter serverParameter, int keyAgru, byte keyAaus, string bildname)
        {
            // This method and the two after it only delegate to the mapper and return its
            // FehlerObjekt unchanged.
            return Mapper.AktualisiereBildnamen(serverParameter, keyAgru, keyAaus, bildname);
        }

        /// <summary>
        /// Aktualisiert die Bildnamen in der Datenbank für die übergebenen Ausführungen
        /// </summary>
        /// <param name="serverParameter"><see cref="ServerParameter"/></param>
        /// <param name="ausfuehrungen">zu Aktualisierende Ausführungen, die Bildnamen werden aus den Objekten geholt.</param>
        /// <returns><see cref="GlobaleDefinitionen.FehlerObjekt"/></returns>
        public FehlerObjekt AktualisiereBildnamen(ServerParameter serverParameter, IList<Aaus> ausfuehrungen)
        {
            return Mapper.AktualisiereBildnamen(serverParameter, ausfuehrungen);
        }

        /// <summary>
        /// Liest die Bidlernamen aus der des Wawi_Sets aus.
        /// Ist im Wawi_Set kein Bildname vorhanden, bleibt der alte Im Artikel bestehen.
        /// </summary>
        /// <param name="serverParameter"><see cref="ServerParameter"/></param>
        /// <param name="identnummern">Liste mit den zu aktualisierenden Ident-Nummern des Wawisets</param>
        /// <returns><see cref="GlobaleDefinitionen.FehlerObjekt"/></returns>
        public FehlerObjekt AktualilsiereBilderFuer(ServerParameter serverParameter, List<int> identnummern)
        {
            return Mapper.AktualisiereBilderFuer(serverParameter, identnummern);
        }

    }
}
