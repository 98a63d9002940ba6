/*
 * Provides the service operations behind the returns overview: loading return rows as JSON or a
 * CSV file, recording supplier answers, splitting a return record by quantity, correcting booked
 * quantities for warehouse returns, handling vouchers and sending return documents by mail. Most
 * public methods wrap one delegated call in try/catch, log any exception through LogSchreiber, and
 * turn it into an error object, an empty result or null, depending on the method. Recording a
 * supplier answer is a fixed sequence of private helpers that share per-call state in instance
 * fields. _UebernehmeParameter must run first, and _ErmittleAktualisierteRetouren reads the key
 * list that _ErfasseLieferantenAntwort filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung.Report;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Fabriken;
using GlobaleDefinitionen.Interfaces.Buchungen;
using ElvoNex.Resourcen;
using ElvoNex.GlobaleDefinitionen.Basis.SL;
using ElvoNex.GlobaleDefinitionen.Basis.SL.GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Combines the base class, which holds the mapper, with the injected services. Because several
    /// operations keep intermediate state in fields, one instance should not serve overlapping
    /// calls to the supplier-answer methods.
    /// </summary>
    public class RetourenUebersichtImplementation : ImplementationenBasis<RetourenUebersicht, IRetourenUebersichtMapper>,
        IRetourenUebersichtService
    {
        private readonly IJsonErzeuger<RetourenUebersicht> _JsonErzeuger;
        private readonly IRvwUebersichtFilterProvider _FilterProvider;
        private readonly IFergService _FergService;
        private readonly IRetourePositionService _RetourePositionService;
        private readonly IZugangFuerRetoureService _ZugangFuerRetoureService;
        private readonly IGutschriftVerteiler _GutschriftVerteiler;
        private readonly IOptiService _OptiService;
        private readonly ICsvExportierer _CsvExportierer;
        private readonly IRvwpService _RvwpService;
        private readonly IObjektKopierer _ObjektKopierer;
        private readonly ISchluesselGenerator _SchluesselGenerator;
        private readonly IRetourenUebersichtBuchungService _RetourenUebersichtBuchungService;
        private readonly IRetourenReportEmailVersender _RetourenReportEmailVersender;
        private readonly IRetourenKundenanschreibenReportEmailVersender _RetourenKundenanschreibenReportEmailVersender;
        private readonly IArtikellistenDefinitionenErmittler _ArtikellistenDefinitionenErmittler;

        /// <summary>
        /// Set by _UebernehmeParameter at the start of each supplier-answer run and read by the
        /// later helpers in that run instead of passing the parameter along.
        /// </summary>
        private ServerParameter _ServerParameter;
        /// <summary>
        /// Answer currently being processed; it supplies the credit value, date, answer text and
        /// branch key to the distribution and booking helpers.
        /// </summary>
        private RvwLieferantenAntwort _LieferantenAntwort;
        /// <summary>
        /// Keys whose answer was recorded in the current run, either as returned by the booking
        /// service or as the not-yet-done keys passed to the mapper. It becomes the key list for
        /// reloading the rows.
        /// </summary>
        private IList<int> _ErfassteAntworten;
        /// <summary>
        /// Keys of records split off by _DupliziereRvwpSatz. Each split appends one key. The list
        /// is created lazily and is not emptied anywhere in this class, so it keeps growing across
        /// calls on the same instance.
        /// </summary>
        private IList<int> _DuplizierteRvwpSaetze;
        /// <summary>
        /// Rows reloaded after an answer was recorded; they are returned to the caller as the
        /// result list.
        /// </summary>
        private IList<RetourenUebersicht> _AktualisierteRetouren;


        /// <summary>
        /// Only hands the mapper and session factory to the base class. The service fields are
        /// assigned only by the long constructor.
        /// </summary>
        public RetourenUebersichtImplementation(IRetourenUebersichtMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Default wiring with concrete implementations and a null mapper. The argument order must
        /// match the long constructor's parameter order, because services are matched by position.
        /// </summary>
        public RetourenUebersichtImplementation()
            : this(
                null,
                new RvwUebersichtFilterProvider(),
                new FergImplementation(new DefinitionenErmittler()),
                new JsonErzeuger<RetourenUebersicht>(),
                new ZugangFuerRetoureImplementation(),
                new GutschriftVerteiler(),
                new RetourePositionImplementation(),
                new OptiImplementation(),
                new CsvExportierer(),
                new RvwpImplementation(),
                new ObjektKopierer(),
                new RvwpSchluesselGenerator(),
                new RetourenUebersichtBuchungService(),
                new RetourenReportEmailVersender(),
                new RetourenKundenanschreibenReportEmailVersender(),
                new ArtikellistenDefinitionenErmittler())
        {
        }

        public RetourenUebersichtImplementation(
            IRetourenUebersichtMapper mapper,
            IRvwUebersichtFilterProvider filterProvider,
            IFergService fergService,
            IJsonErzeuger<RetourenUebersicht> jsonErzeuger,
            IZugangFuerRetoureService zugangFuerRetoureService,
            IGutschriftVerteiler gutschriftVerteiler,
            IRetourePositionService retoureService,
            IOptiService optiService,
            ICsvExportierer csvExportierer,
            IRvwpService rvwpService,
            IObjektKopierer objektKopierer,
            ISchluesselGenerator schluesselGenerator,
            IRetourenUebersichtBuchungService buchungService,
            IRetourenReportEmailVersender retourenReportEmailVersender,
            IRetourenKundenanschreibenReportEmailVersender retourenKundenanschreibenReportEmailVersender,
            IArtikellistenDefinitionenErmittler artikellistenDefinitionenErmittler)
            : base(mapper)
        {
            _FilterProvider = filterProvider;
            _FergService = fergService;
            _JsonErzeuger = jsonErzeuger;
            _ZugangFuerRetoureService = zugangFuerRetoureService;
            _GutschriftVerteiler = gutschriftVerteiler;
            _RetourePositionService = retoureService;
            _OptiService = optiService;
            _CsvExportierer = csvExportierer;
            _RvwpService = rvwpService;
            _ObjektKopierer = objektKopierer;
            _SchluesselGenerator = schluesselGenerator;
            _RetourenUebersichtBuchungService = buchungService;
            // _Erzeuge is a base-class member and is set to the factory method for this mapper
            // type.
            _Erzeuge = ArtikelverwaltungFabrik.Erzeuge<IRetourenUebersichtMapper>;
            _RetourenReportEmailVersender = retourenReportEmailVersender;
            _RetourenKundenanschreibenReportEmailVersender = retourenKundenanschreibenReportEmailVersender;
            _ArtikellistenDefinitionenErmittler = artikellistenDefinitionenErmittler;
        }

        #region IRetoureneilSchreibenservice

        /// <summary>
        /// Delegates voucher creation to the return position service. On failure it returns an
        /// answer whose Fehler carries the exception message, so callers always receive an answer
        /// object.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public RetourenGutscheinErstellenAntwort ErzeugeGutschein(
            ServerParameter serverParameter,
            int keyRvwp,
            decimal gutscheinwert)
        {
            try
            {
                return _RetourePositionService.ErstelleGutschein(serverParameter, keyRvwp, gutscheinwert);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Erzeugen von Gutscheinen.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return new RetourenGutscheinErstellenAntwort
                {
                    Fehler = new FehlerObjekt(ex.Message, null)
                };
            }
        }

        /// <summary>
        /// Gathers the position service's errors into a fresh FehlerObjekt. On an exception it
        /// returns a new FehlerObjekt built from the message instead.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SperreGutschein(ServerParameter serverParameter, int keyRvwp, int keyGuts)
        {
            var ergebnis = new FehlerObjekt();

            try
            {
                // AddRange copies the delegated errors into the local result, so the caller gets
                // this object rather than the service's own one.
                ergebnis
                    .AddRange(_RetourePositionService.SperreGutschein(serverParameter, keyRvwp, keyGuts));
                return ergebnis;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Sperren von Gutscheinen.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return new FehlerObjekt(ex.Message, null);
            }
        }

        /// <summary>
        /// Saves a single return position through the position service. On failure it logs and
        /// returns a FehlerObjekt with the exception message.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SpeichereRetoure(ServerParameter serverParameter, RetourePosition retoure)
        {
            try
            {
                return _RetourePositionService.Speichere(serverParameter, retoure);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Speichern von RetourePositionen.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return new FehlerObjekt(ex.Message, null);
            }
        }

        /// <summary>
        /// Returns null instead of an empty collection when loading fails, so callers must check
        /// for null.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<Batb> HoleRetourenBelegtexte(ServerParameter serverParameter)
        {
            try
            {
                // The stammdata service is created through the factory on every call rather than
                // injected.
                var batbService = StammdatenFabrik.Invoke().Erzeuge<IBatbService>();

                return batbService.HoleAlleFuerFilter(serverParameter, _ErzeugeFilterFuerKopftext());
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Holen von Belegtexten.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return null;
            }
        }

        /// <summary>
        /// Loads one return position by its rvwp key and returns null on any exception.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public RetourePosition HoleRetourenPosition(
            ServerParameter serverParameter,
            int keyRvwp)
        {
            try
            {
                return _RetourePositionService.HoleRetoureFuer(serverParameter, keyRvwp);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Holen von HoleRetourenPosition.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return null;
            }
        }

        /// <summary>
        /// Same pattern as SpeichereRetoure, but it uses the position service's customer-letter
        /// save path.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SpeichereFuerKundenanschreiben(
            ServerParameter serverParameter,
            RetourePosition retoure)
        {
            try
            {
                return _RetourePositionService.SpeichereFuerKundenanschreiben(serverParameter,
                    retoure);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Speichern von RetourePosition.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return new FehlerObjekt(ex.Message, null);
            }
        }

        /// <summary>
        /// Public entry for recording a supplier answer without a split. On an exception the caller
        /// gets an empty list and a FehlerObjekt built from 0, not the exception message.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public RvwAntwortErgebnis SpeichereLieferantenantwort(
            ServerParameter serverParameter,
            RvwLieferantenAntwort rvwLieferantenantwort)
        {
            try
            {
                return _SpeichereLieferantenantwort(
                    serverParameter,
                    rvwLieferantenantwort);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Holen von Retouren.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return new RvwAntwortErgebnis
                {
                    Liste = new List<RetourenUebersicht>(),
                    Fehler = new FehlerObjekt(0)
                };
            }
        }

        /// <summary>
        /// Splits the first selected record into the given quantity and a remainder before
        /// recording the answer. If the split reports an error, the answer is not recorded at all.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public RvwAntwortErgebnis SpeichereLieferantenantwortMitMenge(
            ServerParameter serverParameter,
            RvwLieferantenAntwort rvwLieferantenantwort,
            int menge)
        {
            try
            {
                RvwAntwortErgebnis ergebnis = new RvwAntwortErgebnis();
                // When menge equals the record's quantity, _DupliziereRvwpSatz returns an empty
                // FehlerObjekt and the answer is recorded for the unsplit record.
                ergebnis.Fehler = _DupliziereRvwpSatz(serverParameter, rvwLieferantenantwort.AusgewaehlteRetourenKeys,
                    menge);
                if (ergebnis.Fehler.HatFehler())
                {
                    return ergebnis;
                }

                return _SpeichereLieferantenantwort(
                    serverParameter,
                    rvwLieferantenantwort);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Holen von Retouren.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation - SpeichereLieferantenantwortMitMenge",
                    ex);
                return new RvwAntwortErgebnis
                {
                    Liste = new List<RetourenUebersicht>(),
                    Fehler = new FehlerObjekt(0)
                };
            }
        }


        /// <summary>
        /// Core of answer recording. It stores the call's inputs in fields, checks which selected
        /// records are still open for the supplier, distributes the credit value, records or books
        /// the answer, and reloads the affected rows. The steps depend on each other through the
        /// instance fields, so their order must stay as it is.
        /// </summary>
        private RvwAntwortErgebnis _SpeichereLieferantenantwort(
            ServerParameter serverParameter,
            RvwLieferantenAntwort rvwLieferantenantwort)
        {
            _UebernehmeParameter(serverParameter, rvwLieferantenantwort);
            var ergebnis = new FehlerObjekt();

            // An empty selection ends the run at once with KeinePositionGefunden, before any
            // mapper or database work.
            if (!_LieferantenAntwort.AusgewaehlteRetourenKeys.Any())
            {
                return new RvwAntwortErgebnis
                {
                    Liste = new List<RetourenUebersicht>(),
                    Fehler = new FehlerObjekt(FehlerNummer.KeinePositionGefunden)
                };
            }

            // The mapper must exist before the Mapper calls below; it is not created in the
            // earlier steps.
            _ErstelleBenoetigtenMapper(serverParameter);

            // nach Abprüfung, ob Rvwp-Sätze noch vorhanden, erfasst werden dürfen
            var rvwpKeysNichtErledigt =
                Mapper.HoleRvwpKeysMitStatusLieferantNichtErledigt(_ServerParameter,
                    _LieferantenAntwort.AusgewaehlteRetourenKeys);

            // kein Rvwp-Satz mit lieferan_erledigt = 0 mehr vorhanden
            if (!rvwpKeysNichtErledigt.HatElemente())
            {
                // All selected records are already done, so nothing is changed and the caller only
                // receives the error.
                return new RvwAntwortErgebnis
                {
                    Liste = new List<RetourenUebersicht>(),
                    Fehler = new FehlerObjekt(FehlerNummer.PositionenDurch2TeArbeiterGebucht)
                };
            }


            // A partial overlap does not stop the run. For example, with selection [11, 12, 13]
            // and open keys [11, 13], the error is added and processing continues for 11 and 13
            // only.
            if (!rvwpKeysNichtErledigt.IstGleich(rvwLieferantenantwort.AusgewaehlteRetourenKeys))
            {
                ergebnis.Add(new Fehler {Fehlernummer = FehlerNummer.PositionenDurch2TeArbeiterGebucht});
            }

            // The credit value is distributed over all selected keys, including ones that turned
            // out to be done already. Recording below uses only the open keys.
            _VerteileGutschriftswert();

            _ErfasseLieferantenAntwort(rvwLieferantenantwort, rvwpKeysNichtErledigt, ergebnis);

            _ErmittleAktualisierteRetouren();

            // The returned list holds the reloaded rows even when errors were collected, so
            // callers should check both Fehler and Liste.
            return new RvwAntwortErgebnis
            {
                Liste = _AktualisierteRetouren.ToList(),
                Fehler = ergebnis
            };
        }


        /// <summary>
        /// Sets the customer status for the given keys through the mapper. On success it returns
        /// the input object unchanged. A mapper error is logged with its text and null is returned,
        /// the same as on an exception.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public RvwpKundenStatus SetzeKundenStatus(
            ServerParameter parameter,
            RvwpKundenStatus rvwpKundenStatus)
        {
            try
            {
                _ErstelleBenoetigtenMapper(parameter);

                var fehler = Mapper
                    .SetzeKundenStatus(
                        parameter,
                        rvwpKundenStatus.RvwpKeys,
                        rvwpKundenStatus.Status);

                if (fehler.HatFehler())
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, fehler.ToString(), parameter.UserId, "IPOS", null);
                    return null;
                }

                return rvwpKundenStatus;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Holen von Retouren.",
                    parameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the filter from the request, loads this list type's column settings, completes
        /// them with missing default columns, then queries the rows and serialises them. It returns
        /// an empty string when no rows match and null on an exception.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public string HoleAlleAlsJsonFuerFilter(
            ServerParameter parameter,
            RvwUebersichtFilterParameter filterParameter)
        {
            try
            {
                _ErstelleBenoetigtenMapper(parameter);
                // The filter criteria come from the provider. The Ferg list only describes which
                // columns exist and whether they are visible.
                var filter = _FilterProvider.ErstelleFilterFuer(parameter, filterParameter);
                var filterErgebnisListe = _FergService.HoleAlleFuerFilter(parameter, _ErzeugeFilterkriterien(0)).ToList();
                _FuegeFelderFuerBearbeitungHinzu(filterErgebnisListe);
                // MitBild has to be set before the SQL statements are rebuilt, because the rebuild
                // is what picks the flag up.
                Mapper.MitBild = filterParameter.MitBild;
                Mapper.AktualisiereSqlStatements();
                var artikellistenDefinitionen = _ArtikellistenDefinitionenErmittler.HoleArtikellistenDefinitionen(parameter);
                var retouren = Mapper.HoleRetourenFuer(parameter, filter, filterErgebnisListe, artikellistenDefinitionen);
                return !retouren.HatElemente()
                    ? string.Empty
                    : _JsonErzeuger.ErzeugeAus(parameter, retouren, filterErgebnisListe,
                        new RetListenDefinitionen());
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Holen von Retouren.",
                    parameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return null;
            }
        }

        /// <summary>
        /// Writes the matching rows to a CSV file and returns its path. It returns null when there
        /// are no rows, when the inner load failed (it yields null), or when any step throws,
        /// including a missing transfer path.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public string HoleAlleAlsCsvFuerExport(
            ServerParameter serverParameter,
            RvwUebersichtFilterParameter filterParameter)
        {
            try
            {
                var retouren = _HoleRetourenUebersichtFuerCsv(
                    serverParameter, filterParameter);
                if (!retouren.HatElemente())
                {
                    return null;
                }

                var csvExportSchreiberEigenschaft = _ErstelleCsvExportSchreiberEigenschaft(serverParameter);
                // Only Ferg entries marked visible are loaded here, so hidden columns never reach
                // the file.
                var filterErgebnisListe = _ErmittleFilterErgebnisListe(serverParameter, true);
                var listeListenReferenzen =
                    filterErgebnisListe.Where(x => x.ferg_sichtbar).Select(x => x.ferg_listenreferenz).ToList();
                // Keeps the default definitions whose key appears among the visible list
                // references and orders them by that reference's position in the Ferg list. For
                // example, references [30, 10] give the definition with key 30 first and key 10
                // second.
                var ergebnisListe = new RetListenDefinitionen()
                    .Where(x => listeListenReferenzen.Contains((short) x.Key))
                    .OrderBy(x => listeListenReferenzen.IndexOf((short) x.Key))
                    .ToList();

                _FuelleCsvExportSpalten(csvExportSchreiberEigenschaft, retouren,
                    ergebnisListe.Where(x => listeListenReferenzen.Contains((short) x.Key)));

                _CsvExportierer.SchreibeCsvDatei(csvExportSchreiberEigenschaft);

                return csvExportSchreiberEigenschaft.Dateiname;
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Exportieren der Retouren als CSV.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    e);
                return null;
            }
        }

        /// <summary>
        /// Adds the visibility criterion on top of the base criteria, which select Ferg number 0
        /// and list type "RET", only when requested.
        /// </summary>
        private IEnumerable<Ferg> _ErmittleFilterErgebnisListe(ServerParameter serverParameter, bool nurSichtbareFergEintraege)
        {
            var filterKriterien = _ErzeugeFilterkriterien(0);

            if (nurSichtbareFergEintraege)
            {
                filterKriterien.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.UndMit, Operator.Gleich,
                    "ferg_sichtbar", true));
            }

            return _FergService.HoleAlleFuerFilter(serverParameter, filterKriterien);
        }

        /// <summary>
        /// Pairs the export path with the article number format read from option 189, which is
        /// passed to the exporter unchanged.
        /// </summary>
        private CsvExportSchreiberEigenschaft _ErstelleCsvExportSchreiberEigenschaft(ServerParameter serverParameter)
        {
            var dateiname = _ErmittleDenExportDateinamen(serverParameter);
            var artikelnummernFormat =
                _OptiService.HoleStringWert(serverParameter, 189);

            return new CsvExportSchreiberEigenschaft
            {
                Dateiname = dateiname,
                ArtikelNummernFormat = artikelnummernFormat
            };
        }

        /// <summary>
        /// Adds one CSV column per definition, in the given order. Each column's header comes from
        /// the resource text, its sort value is the definition key, and its cells are built by the
        /// exporter from the row property.
        /// </summary>
        private void _FuelleCsvExportSpalten(
            CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft,
            IReadOnlyCollection<RetourenUebersicht> retouren,
            IEnumerable<KeyValuePair<int, ListenDefinition>> ergebnisListe)
        {
            foreach (var keyValue in ergebnisListe)
            {
                string anzeigetyp = keyValue.Value.Anzeigetyp;
                string propertyName = _CsvExportierer.ErmittlePropertyName
                    (keyValue.Value.BindingName, keyValue.Value.Feldname, keyValue.Value.ResourceKey);
                
                // Definitions for which the exporter finds no property are skipped silently, so
                // the file can have fewer columns than visible settings.
                if(propertyName == null)
                {
                    continue;
                }

                csvExportSchreiberEigenschaft.Spalten.Add(
                    new CsvExportSchreiberSpalte
                    {
                        Kopfzeile = StaticsResourcen.Resourcen[keyValue.Value.ResourceKey],
                        Sortierung = keyValue.Key,
                        Zeilen = _CsvExportierer.ErmittleZeilenFuerCsvExport(retouren, propertyName, anzeigetyp)
                            .ToList()
                    });
            }
        }

        /// <summary>
        /// Same query path as the JSON export but with the CSV-specific SQL statements. No missing
        /// default columns are added here. Errors are logged and turned into null, which the caller
        /// treats like an empty result.
        /// </summary>
        private ObservableCollection<RetourenUebersicht> _HoleRetourenUebersichtFuerCsv(
            ServerParameter serverParameter,
            RvwUebersichtFilterParameter filterParameter)
        {
            try
            {
                _ErstelleBenoetigtenMapper(serverParameter);
                var filter = _FilterProvider.ErstelleFilterFuer(serverParameter, filterParameter);
                var filterErgebnisListe = _FergService.HoleAlleFuerFilter(serverParameter, _ErzeugeFilterkriterien(0)).ToList();
                Mapper.MitBild = filterParameter.MitBild;
                Mapper.AktualisiereSqlStatementsFuerCsv();
                var artikellistenDefinitionen = _ArtikellistenDefinitionenErmittler.HoleArtikellistenDefinitionen(serverParameter);
                return Mapper.HoleRetourenFuer(serverParameter, filter, filterErgebnisListe, artikellistenDefinitionen);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Holen von Retouren.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the path as transfer path, then "Retouren", then "RetourenUebersicht.csv", using
        /// the path from option 5002. The file name is fixed and does not vary by call or user.
        /// </summary>
        private string _ErmittleDenExportDateinamen(ServerParameter serverParameter)
        {
            var transferPfad =
                _OptiService.HoleStringWertMitDefault(serverParameter, 5002, string.Empty);

            if (string.IsNullOrEmpty(transferPfad))
            {
                // An empty or absent option stops the export. The caller catches this exception,
                // logs it and returns null.
                throw new InvalidDataException("Der Transferpfad konnte nicht ermittelt werden.");
            }

            var exportPfad = Path.Combine(transferPfad, "Retouren");
            return Path.Combine(exportPfad, "RetourenUebersicht.csv");
        }


        /// <summary>
        /// Appends a hidden "RET" Ferg entry for every default definition that has no entry in the
        /// loaded settings, so the list passed on covers all default columns. The list passed in is
        /// modified in place.
        /// </summary>
        private void _FuegeFelderFuerBearbeitungHinzu(List<Ferg> filterErgebnisListe)
        {
            var standardListenDefinitionen = new RetListenDefinitionen();
            var fehlendeDefinitionen = standardListenDefinitionen.ErmittleFehlendeDefinitionen(filterErgebnisListe);
            fehlendeDefinitionen.ToList()
                .ForEach(f => filterErgebnisListe.Add(new Ferg
                    {ferg_listenreferenz = (short) f.Key, ferg_sichtbar = false, ferg_listentyp = "RET"}));
        }

        /// <summary>
        /// Every caller in this class passes 0, so the Ferg query always asks for number 0 of list
        /// type "RET".
        /// </summary>
        private List<Filterkriterium> _ErzeugeFilterkriterien(int keyFerg)
        {
            var filterkriterien = new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer<Ferg>(Filtertyp.UndMit, Operator.Gleich, f => f.ferg_key_ferg,
                    keyFerg),
                Filterkriterium.FilterkriteriumFuer<Ferg>(Filtertyp.UndMit, Operator.Gleich, f => f.ferg_listentyp, "RET")
            };
            return filterkriterien;
        }

        /// <summary>
        /// One AND group that contains two OR conditions, so a text matches when batb_key_blga
        /// equals either of the two given values.
        /// </summary>
        private IList<Filterkriterium> _ErzeugeFilterFuerKopftext()
        {
            var filterkriterien = new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.UndMit,
                    FilterListe = new List<Filterkriterium>
                    {
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.OderMit, Operator.Gleich, "batb_key_blga", "160"
                        ),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.OderMit, Operator.Gleich, "batb_key_blga", "170"
                        )
                    }
                }
            };
            return filterkriterien;
        }

        /// <summary>
        /// Must run before any helper that reads _ServerParameter or _LieferantenAntwort; without
        /// it they would see values from an earlier call.
        /// </summary>
        private void _UebernehmeParameter(
            ServerParameter serverParameter,
            RvwLieferantenAntwort rvwLieferantenantwort)
        {
            _ServerParameter = serverParameter;
            _LieferantenAntwort = rvwLieferantenantwort;
        }

        /// <summary>
        /// Distributes the answer's credit value over the selected keys. It relies on
        /// _UebernehmeParameter having run in the same call.
        /// </summary>
        private void _VerteileGutschriftswert()
        {
            _GutschriftVerteiler
                .Verteile(
                    _ServerParameter,
                    _LieferantenAntwort.Gutschriftswert,
                    _LieferantenAntwort.AusgewaehlteRetourenKeys);
        }

        /// <summary>
        /// Takes one of two paths. With InDenBestandBuchen set, a stock booking is made for the
        /// open keys and the keys actually booked are read back. Otherwise the mapper writes the
        /// answer fields directly and all open keys count as recorded. Errors from either path are
        /// added to the shared fehler object.
        /// </summary>
        private void _ErfasseLieferantenAntwort(
            RvwLieferantenAntwort rvwLieferantenantwort,
            IList<int> nichtErledigteRvwpKeys,
            FehlerObjekt fehler)
        {
            if (rvwLieferantenantwort.InDenBestandBuchen)
            {
                fehler.AddRange(_ZugangFuerRetoureService.Buche(_ErzeugeBuchungenAus(nichtErledigteRvwpKeys)));
                _ErfassteAntworten = _ZugangFuerRetoureService.HoleGebuchteRetourenKeys();
            }
            else
            {
                fehler
                    .AddRange(
                        Mapper
                            .SetzeLieferantenantwort(
                                _ServerParameter,
                                nichtErledigteRvwpKeys,
                                rvwLieferantenantwort.Gutschriftswert,
                                rvwLieferantenantwort.Datum, rvwLieferantenantwort.LieferantenAntwort,
                                rvwLieferantenantwort.KundeIstBenachrichtigt));
                // This is the same list instance the caller got from the mapper, so later appends
                // to _ErfassteAntworten also extend that list.
                _ErfassteAntworten = nichtErledigteRvwpKeys;
            }
        }

        /// <summary>
        /// Reloads the rows for every recorded key plus any split-off keys with a single SelectIn
        /// filter. For example, recorded [11, 12] and split-off [40] give the filter value
        /// "11,12,40".
        /// </summary>
        private void _ErmittleAktualisierteRetouren()
        {
            if (_DuplizierteRvwpSaetze != null && _DuplizierteRvwpSaetze.Any())
            {
                _ErfassteAntworten.AddRange(_DuplizierteRvwpSaetze);
            }

            var filterErgebnisListe = _FergService.HoleAlleFuerFilter(_ServerParameter, _ErzeugeFilterkriterien(0)).ToList();
            var artikellistenDefinitionen = _ArtikellistenDefinitionenErmittler.HoleArtikellistenDefinitionen(_ServerParameter);
            _AktualisierteRetouren = Mapper
                .HoleRetourenFuer(
                    _ServerParameter,
                    Filterkriterium
                        .FilterkriterienFuer(
                            Filtertyp.UndMit,
                            Operator.SelectIn,
                            "rvwp_key_rvwp",
                            string.Join(",", _ErfassteAntworten)), filterErgebnisListe, artikellistenDefinitionen);
        }

        /// <summary>
        /// Builds a single booking that covers all open keys as one comma-joined string, for
        /// example keys 11 and 12 become "11,12". The date, credit value and branch come from the
        /// stored answer.
        /// </summary>
        private List<BuchungZugangFuerRetoure> _ErzeugeBuchungenAus(IEnumerable<int> rvwpKeysNichtErledigt)
        {
            var buchung = new BuchungZugangFuerRetoure
            {
                Parameter = _ServerParameter,
                BuchDatum = _LieferantenAntwort.Datum,
                Gutschrift = _LieferantenAntwort.Gutschriftswert,
                Lieferantenantwort = _LieferantenAntwort.LieferantenAntwort,
                KeyFiliBestand = _LieferantenAntwort.KeyFiliEmpfangene,
                BestandGebucht = _LieferantenAntwort.InDenBestandBuchen,
                Kundeinformiert = _LieferantenAntwort.KundeIstBenachrichtigt,
                RetourenKeys = string.Join(",", rvwpKeysNichtErledigt)
            };
            return new List<BuchungZugangFuerRetoure> {buchung};
        }
        
        /// <summary>
        /// Splits the first loaded record in two. The original keeps the requested quantity and a
        /// copy with a new key takes the remainder, and both are saved together in one list. Other
        /// keys in rvwpKeys are loaded but not changed.
        /// </summary>
        private FehlerObjekt _DupliziereRvwpSatz(ServerParameter serverParameter, IList<int> rvwpKeys, int menge)
        {
            IList<Rvwp> geaenderteRvwpListe = new List<Rvwp>();
            IList<Rvwp> rvwpListe = _RvwpService.HoleRetourenFuer(serverParameter, rvwpKeys);

            if (rvwpListe == null || !rvwpListe.Any())
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["KeineRetourenGefunden"], StaticsResourcen.Resourcen["KeineRetourenGefunden"]);
            }

            var rvwp = rvwpListe.FirstOrDefault();
            // A requested quantity larger than the stored one is rejected. For example, stored 5
            // and requested 7 returns RetourmengeZuGross and nothing is saved.
            if (rvwp.rvwp_menge < menge)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["RetourmengeZuGross"], StaticsResourcen.Resourcen["RetourmengeZuGross"]);
            }

            if (rvwp.rvwp_menge == menge)
            {                
                return new FehlerObjekt();
            }           

            // Worked example: stored 5, requested 2. The original becomes 2 and is marked changed;
            // the copy becomes 5 - 2 = 3 and is marked new.
            var rvwpLast = _ObjektKopierer.KopiereObjekt(rvwp);
            rvwp.rvwp_menge = menge;
            rvwp.Status = ElementStatus.Geaendert;

            rvwpLast.rvwp_menge = rvwpLast.rvwp_menge - menge;
            // The copy points back to the original through rvwp_key_rvwp_ursprung, and this must
            // be set before the copy gets its own new key.
            rvwpLast.rvwp_key_rvwp_ursprung = rvwp.rvwp_key_rvwp;
            rvwpLast.rvwp_key_rvwp = _SchluesselGenerator.HoleSchluesselFuer(serverParameter);
            rvwpLast.Status = ElementStatus.Neu;

            // The new key is remembered so that _ErmittleAktualisierteRetouren also reloads the
            // split-off row.
            if (_DuplizierteRvwpSaetze == null)
            {
                _DuplizierteRvwpSaetze = new List<int> { rvwpLast.rvwp_key_rvwp };
            }
            else
            {
                _DuplizierteRvwpSaetze.Add(rvwpLast.rvwp_key_rvwp);
            }

            geaenderteRvwpListe.AddRange(new List<Rvwp> { rvwp, rvwpLast });
            // The save result becomes the split result, so a save error stops
            // SpeichereLieferantenantwortMitMenge before the answer is recorded.
            return _RvwpService.SpeichereListe(serverParameter, geaenderteRvwpListe);
        }

        #endregion

        #region IRetourenUebersichtService

        /// <summary>
        /// Public entry for correcting booked quantities. On an exception it returns an empty list
        /// and a FehlerObjekt built from 0.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public RvwAntwortErgebnis KorrigiereBuchungsmengeFuerLageretouren(ServerParameter serverParameter, BuchungMengenKorrekturFuerLagerRetoure position)
        {
            try
            {
                return _KorrigiereBuchungsmengeFuerLageretouren(serverParameter, position);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(
                    LogLevel.Fehler,
                    "Fehler beim Korrigieren der Buchungsmengen für Lagerretoure.",
                    serverParameter.UserId,
                    "RetoureUebersichtImplementation",
                    ex);
                return new RvwAntwortErgebnis
                {
                    Liste = new List<RetourenUebersicht>(),
                    Fehler = new FehlerObjekt(0)
                };
            }
        }


        /// <summary>
        /// Books the correction first. Only a successful booking reloads the affected rows; a
        /// failed one is reduced to a single translated message.
        /// </summary>
        private RvwAntwortErgebnis _KorrigiereBuchungsmengeFuerLageretouren(ServerParameter serverParameter, BuchungMengenKorrekturFuerLagerRetoure position)
        {
            var ergebnis = _RetourenUebersichtBuchungService.Buche(serverParameter, position);

            if (!ergebnis.Fehlerhaft())
            {
                return _LadeRetoure(serverParameter, position);
            }

            return _WertDasErgebnisAus(serverParameter, ergebnis);
        }

        /// <summary>
        /// Reads the first error message, so it expects at least one. If that message's text is
        /// exactly "4", it uses the translation for key Filialverschiebung_ErrorCode_05; any other
        /// text gets the generic VorgangFehlgeschlagen. All original messages are then replaced by
        /// that one.
        /// </summary>
        private RvwAntwortErgebnis _WertDasErgebnisAus(ServerParameter serverParameter, Ergebnis ergebnis)
        {
            string message = ergebnis.Fehler.Fehlermeldungen[0].Fehlermeldung == "4"
                ? _Uebersetze(serverParameter.Sprache, "Filialverschiebung_ErrorCode_05")
                : _Uebersetze(serverParameter.Sprache, "VorgangFehlgeschlagen");

            ergebnis.Fehler.Fehlermeldungen.Clear();
            ergebnis.Fehler.Fehlermeldungen.Add(new Fehler { Fehlermeldung = message });

            return new RvwAntwortErgebnis
            {
                Fehler = ergebnis.Fehler,
                Liste = new List<RetourenUebersicht>()
            };
        }

        /// <summary>
        /// Reloads the rows whose keys appear in the correction's positions with a SelectIn filter,
        /// and returns them with an empty FehlerObjekt.
        /// </summary>
        private RvwAntwortErgebnis _LadeRetoure(ServerParameter serverParameter, BuchungMengenKorrekturFuerLagerRetoure position)
        {
            _ErstelleBenoetigtenMapper(serverParameter);
            var filterErgebnisListe = _FergService.HoleAlleFuerFilter(serverParameter, _ErzeugeFilterkriterien(0)).ToList();
            var artikellistenDefinitions = _ArtikellistenDefinitionenErmittler.HoleArtikellistenDefinitionen(serverParameter);
            var retouren = Mapper
                .HoleRetourenFuer(
                    serverParameter,
                    Filterkriterium
                        .FilterkriterienFuer(
                            Filtertyp.UndMit,
                            Operator.SelectIn,
                            "rvwp_key_rvwp",
                            string.Join(",", position.Positionen.Select(x => x.KeyRvwp))), filterErgebnisListe, artikellistenDefinitions);
            return new RvwAntwortErgebnis
            {
                Fehler = new FehlerObjekt(),
                Liste = retouren
            };
        }

        /// <summary>
        /// Passes the rows as a list to the mail sender for supplier return documents. There is no
        /// try/catch here, so exceptions reach the caller.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<string> VersendeRetourenBeleg(ServerParameter serverParameter, ObservableCollection<RetourenUebersicht> retourenUebersichtListe,
            Mkto mkto)
        {
            return _RetourenReportEmailVersender.ErmittleRetourenbelegeUndSendePerMailAnLieferanten(serverParameter, retourenUebersichtListe.ToList(), mkto);
        }

        /// <summary>
        /// Passes one row, the template and the recipient address to the customer-letter mail
        /// sender. Like VersendeRetourenBeleg, it lets exceptions propagate to the caller.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<string> VersendeKundenretoureAnschreiben(ServerParameter serverParameter, Mkto mkto, string empfaengerMailAdresse, RetourenUebersicht retourenUebersicht)
        {
            return _RetourenKundenanschreibenReportEmailVersender.ErmittleRetourenKundenanschreibenUndSendePerMailAnKunde(
                serverParameter,
                retourenUebersicht,
                mkto,
                empfaengerMailAdresse
            );
        }

        #endregion
    }
}
