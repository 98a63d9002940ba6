/*
 * Provides the service operations for return positions (Retourenpositionen): loading one by key,
 * bulk status updates, saving single, serial and size-list returns, and creating or blocking
 * vouchers. Most operations that do their work inside a try block log exceptions and return an
 * error object rather than throwing; SpeichereFuerKundenanschreiben has no such block. Saving runs
 * through Speichere, which checks the stored record, assigns a key to new positions, derives the
 * supplier status, books a stock outflow when needed and then delegates to the Rvwp service. New
 * positions carrying a size list are instead booked through a
 * LagerRetourenFilialverschiebungBucher and reloaded by the keys it returns. Voucher operations
 * run inside a DbSession transaction and hand the transaction's database access to the voucher
 * manager first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace Implementationen {
    /// <summary>
    /// Read operations and some writes go through the mapper created by _ErstelleBenoetigtenMapper;
    /// other writes go through the injected collaborator services.
    /// </summary>
    public class RetourePositionImplementation
        : ImplementationenBasis<RetourePosition, IRetourePositionMapper>, IRetourePositionService {

        private readonly IRvwpService _RvwpService;
        private readonly ISchluesselGenerator _SchluesselGenerator;
        private readonly IAbgangFuerKundenretoureService _AbgangFuerKundenretoureService;
        private readonly IRetourenAktualisierer _RetourenAktualisierer;
        private readonly IRetourenGutscheinVerwalter _GutscheinVerwalter;
        /// <summary>
        /// Holds the result of the last voucher creation so the transaction callback can pass the
        /// full answer back to ErstelleGutschein, because the callback itself only returns the
        /// FehlerObjekt.
        /// </summary>
        private RetourenGutscheinErstellenAntwort _GutscheinErstellenAntwort;
        internal ILagerRetourenFilialverschiebungBucher _LagerRetourenFilialverschiebungBucher { get; set; }

        /// <summary>
        /// Passes a null mapper to the chained constructor and instead sets _Erzeuge to the
        /// DatenMapperFabrik factory; all other collaborators are created with their default
        /// implementations.
        /// </summary>
        public RetourePositionImplementation()
            : this(null, new RvwpSchluesselGenerator(), new RvwpImplementation(), new AbgangFuerKundenretoureImplementation(), new RetourenAktualisierer(), new RetourenGutscheinVerwalter()) {
            _Erzeuge = DatenMapperFabrik.Erzeuge<IRetourePositionMapper>;
        }

        public RetourePositionImplementation(IRetourePositionMapper mapper, ISchluesselGenerator schluesselGenerator, IRvwpService rvwpService,
            IAbgangFuerKundenretoureService abgangFuerKundenretoureService, IRetourenAktualisierer retourenAktualisierer, IRetourenGutscheinVerwalter gutscheinVerwalter)
            : base(mapper) {
                _SchluesselGenerator = schluesselGenerator;
            _RvwpService = rvwpService;
            _AbgangFuerKundenretoureService = abgangFuerKundenretoureService;
            _RetourenAktualisierer = retourenAktualisierer;
            _GutscheinVerwalter = gutscheinVerwalter;
        }

        public RetourePositionImplementation(IRetourePositionMapper mapper, IDbSessionFactory sessionFactory, ISchluesselGenerator schluesselGenerator, 
            IRvwpService rvwpService, IAbgangFuerKundenretoureService abgangFuerKundenretoureService, IRetourenAktualisierer retourenAktualisierer, IRetourenGutscheinVerwalter gutscheinVerwalter) :
                base(mapper, sessionFactory) {
                    _SchluesselGenerator = schluesselGenerator;
            _RvwpService = rvwpService;
            _AbgangFuerKundenretoureService = abgangFuerKundenretoureService;
            _RetourenAktualisierer = retourenAktualisierer;
            _GutscheinVerwalter = gutscheinVerwalter;
        }

        /// <summary>
        /// Only the Rvwp service and key generator are set here; the stock outflow service, updater
        /// and voucher manager stay null, so UpdateListe, saving a replacement that needs a stock
        /// booking, and the voucher operations require one of the fuller constructors.
        /// </summary>
        public RetourePositionImplementation(IRetourePositionMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory) {
            _RvwpService = new RvwpImplementation();
            _SchluesselGenerator = new RvwpSchluesselGenerator();
        }

        /// <summary>
        /// Sets only the Rvwp service, so the key generator is also null and saving a new position
        /// needs a different constructor.
        /// </summary>
        public RetourePositionImplementation(IRetourePositionMapper mapper, IDbSessionFactory sessionFactory, IRvwpService rvwpService)
            : base(mapper, sessionFactory) {
                _RvwpService = rvwpService;
        }

        /// <summary>
        /// Returns the first position matching the key, or FirstOrDefault's default when none
        /// matches; on an exception it returns an empty new RetourePosition, so an error is not
        /// reported as null.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public RetourePosition HoleRetoureFuer(ServerParameter serverParameter, int keyRvwp) {
            try {
                _ErstelleBenoetigtenMapper(serverParameter);
                var positionen = Mapper.HoleAlleFuerFilter(serverParameter, _ErstelleRetourePositionFilter(keyRvwp));
                return positionen.FirstOrDefault();
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? String.Empty : serverParameter.UserId, "IPOS");
                return new RetourePosition();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt UpdateListe(ServerParameter serverParameter, IList<int> keyRvwp, RvwListenUpdate updateParameter) {
            try {
                return _UpdateListe(serverParameter, keyRvwp, updateParameter);
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                return new FehlerObjekt(StaticsResourcen.Resourcen["VorgangFehlgeschlagen"]);
            }
        }

        /// <summary>
        /// The updater is given the Rvwp service on every call before updating, so it always works
        /// with this instance's service.
        /// </summary>
        private FehlerObjekt _UpdateListe(ServerParameter serverParameter, IList<int> keyRvwp, RvwListenUpdate updateParameter) {
            _RetourenAktualisierer.InitialisereService(_RvwpService);
            return _RetourenAktualisierer.Aktualisiere(serverParameter, keyRvwp, updateParameter);
        }

        /// <summary>
        /// Deleted positions are echoed back unsaved; existing positions go through Speichere and
        /// are returned only on success; new positions with a size list are booked and reloaded. A
        /// new position without a size list returns the empty answer with no error and no
        /// positions.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public LagerretoureBuchenAntwort SpeichereRetourenMitGroessenListe(ServerParameter serverParameter, RetourePosition position) {
            var antwort = new LagerretoureBuchenAntwort { Fehler = new FehlerObjekt() };
            if (position.Status == ElementStatus.Gelöscht) {
                antwort.Positionen = new ObservableCollection<RetourePosition> { position };
                return antwort;
            }
            try {
                _SetzeStatusLieferant(position);
                if (position.Status != ElementStatus.Neu) {
                    antwort.Fehler = Speichere(serverParameter, position);
                    if (!antwort.Fehler.HatFehler())
                        antwort.Positionen = new ObservableCollection<RetourePosition> {position};
                }
                else if (position.GroessenListe.HatElemente()) {
                    if (position.rvwp_vertrauenslimit)
                        position.rvwp_status_lieferant = (byte)StatusLieferantEnum.Erledigt;
                    // Created through a virtual method so a derived class can supply a different
                    // booking implementation.
                    ILagerRetourenFilialverschiebungBucher bucher = _ErstelleLagerRetourenFilialverschiebungBucher();
                    // The booking returns the keys of the created return positions, which are then
                    // used to reload them.
                    var gebuchteRetouren = bucher.Buche(serverParameter, position);
                    if (gebuchteRetouren.HatElemente())
                    {
                        // Only the first returned key is checked for 0; the problem is logged but
                        // the reload still runs with whatever keys were returned.
                        if (gebuchteRetouren[0] == 0)
                            LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, "Fehler bei SP/LagerRetourenFilialverschiebungBucher. Kein KeyRvwp.", serverParameter.UserId, "IPOS", null);
                        _ErstelleBenoetigtenMapper(serverParameter);
                        antwort.Positionen = Mapper.HoleAlleFuerFilter(serverParameter, _ErstelleRetourePositionenFilter(gebuchteRetouren));
                        return antwort;
                    }
                    // An empty or missing key list from the booking is reported as a failed
                    // operation.
                    antwort.Fehler = new FehlerObjekt(StaticsResourcen.Resourcen["VorgangFehlgeschlagen"]);
                    return antwort;
                }
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "IPOS");
                // Unlike the other operations, the exception message itself becomes the error text
                // here.
                antwort.Fehler = new FehlerObjekt(ex.Message);
            }
            return antwort;
        }

        protected virtual ILagerRetourenFilialverschiebungBucher _ErstelleLagerRetourenFilialverschiebungBucher() {
            return new LagerRetourenFilialverschiebungBucher();
        }

        /// <summary>
        /// Each position is saved on its own through SpeichereRetourenMitGroessenListe as the
        /// Select is enumerated; positions are collected only from successful saves, while the
        /// errors of every save are merged into one error object.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public LagerretoureBuchenAntwort SpeichereSerienretoure(ServerParameter serverParameter, IList<RetourePosition> positionen) {
            var gesamtantwort =
                new LagerretoureBuchenAntwort {
                    Fehler = new FehlerObjekt(),
                    Positionen = new ObservableCollection<RetourePosition>()
                };
            foreach (var antwort in positionen.Select(position => SpeichereRetourenMitGroessenListe(serverParameter, position))) {
                if (!antwort.Fehler.HatFehler()) {
                    gesamtantwort.Positionen.AddRange(antwort.Positionen);
                }
                gesamtantwort.Fehler.AddRange(antwort.Fehler);
            }
            return gesamtantwort;
        }

        /// <summary>
        /// Trust limit (rvwp_vertrauenslimit) wins and sets Erledigt; otherwise the status is 3
        /// when a customer publication date is set and 0 when it is null. Example: no trust limit
        /// and rvwp_kunde_veroeffentlicht_am set gives 3.
        /// </summary>
        private static void _SetzeStatusLieferant(RetourePosition position) {
            if (position.rvwp_vertrauenslimit) {
                position.rvwp_status_lieferant = (byte)StatusLieferantEnum.Erledigt;
                return;
            }
            position.rvwp_status_lieferant =
                (byte) (position.rvwp_kunde_veroeffentlicht_am != null ? 3 : 0);
        }

        /// <summary>
        /// Erstellt den Filter für die Suche nach Retourenpostionen für mehrere Retourenpositionen
        /// <param name="keyRvwp">KeyRvwp für zu suchende Retourenposition</param>
        /// </summary>
        private IList<Filterkriterium> _ErstelleRetourePositionenFilter(IEnumerable<int> keyRvwp) {
            // Builds a SelectIn filter from the joined keys, for example keys 5, 8 and 13 become
            // "5,8,13".
            return Filterkriterium.FilterkriterienFuer(Filtertyp.Suche, Operator.SelectIn, "rvwp_key_rvwp",
                String.Join(",", keyRvwp).EntferneAmEnde(","));
        }

        /// <summary>
        /// Goes straight to the mapper without the checks, key assignment, status derivation or
        /// stock booking that Speichere performs.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SpeichereFuerKundenanschreiben(ServerParameter parameter, RetourePosition element) {
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.SpeichereFuerKundenanschreiben(parameter, element);
        }

        /// <summary>
        /// Order matters: the stored-state check first, then the key for new positions, then
        /// status, then stock booking, and the save last so it persists the key, status and booking
        /// flag.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override FehlerObjekt Speichere(ServerParameter parameter, RetourePosition element) {
            var antwort = new FehlerObjekt();
            try {
                // Existing positions whose stored record was already published or under trust
                // limit and has an answer date are rejected with a general system error.
                if (_RetoureWurdeSchonVeroeffentlichtUndAntwortErfasst(parameter, element))
                    return new FehlerObjekt(FehlerNummer.AllgemeinerSystemfehler);
                if (element.Status == ElementStatus.Neu)
                    _SetzeSchluessel(element, parameter);
                _SetzeStatusLieferant(element);
                // The outflow is booked only once per position: after a successful booking
                // rvwp_bestand_gebucht is true and is saved with the position, so later saves skip
                // it.
                if (_HatKundeErsatzUndBestandWurdeNochNichtGebucht(element))
                    antwort = _ReduziereBestand(parameter, element);
                if (antwort.HatFehler())
                    return antwort;
                antwort = _RvwpService.Speichere(parameter, element);
                // The key is written into the answer after the save regardless of whether the save
                // reported an error.
                antwort.EingefuegterSchluessel = element.rvwp_key_rvwp.ToString();
                return antwort;
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(ex, parameter == null ? String.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(FehlerNummer.AllgemeinerSystemfehler);
            }
        }

        /// <summary>
        /// The booked flag is set only when the outflow booking reports no error; on error the
        /// position keeps the flag false and Speichere returns before saving.
        /// </summary>
        private FehlerObjekt _ReduziereBestand(ServerParameter parameter, RetourePosition element) {
            var antwort = _AbgangFuerKundenretoureService.Buche(_ErzeugebuchungsListe(parameter, element));
            if (antwort.HatFehler())
                return antwort;
            element.rvwp_bestand_gebucht = true;
            return antwort;
        }

        private bool _HatKundeErsatzUndBestandWurdeNochNichtGebucht(RetourePosition element) {
            return element.rvwp_kunde_hat_ersatz && !element.rvwp_bestand_gebucht;
        }

        /// <summary>
        /// Builds a one-entry booking list from the position's fields; a null customer key is sent
        /// as 0.
        /// </summary>
        private IList<BuchungAbgangFuerKundenretoure> _ErzeugebuchungsListe(ServerParameter parameter, RetourePosition element) {
            var buchungsListe = new List<BuchungAbgangFuerKundenretoure>();
            buchungsListe.Add(new BuchungAbgangFuerKundenretoure {
                Parameter = parameter,
                KeyAaus = element.rvwp_key_aaus,
                KeyAgru = element.rvwp_key_agru,
                KeyFili = element.rvwp_key_fili,
                PosRef = element.rvwp_pos_ref,
                Menge = element.rvwp_menge,
                VkIst = element.rvwp_vk_ist_brutto,
                EkNetto = element.rvwp_ek_netto,
                EkBrutto = element.rvwp_ek_brutto,
                KeyKund = element.rvwp_key_kund ?? 0,
                KeyPers = element.rvwp_key_pers,
                BonNr = element.rvwp_bonnr
            });
            return buchungsListe;
        }

        /// <summary>
        /// New positions have no stored record and pass; for existing ones the check reads the
        /// record from the database by key, so it judges the stored state rather than the incoming
        /// values.
        /// </summary>
        private bool _RetoureWurdeSchonVeroeffentlichtUndAntwortErfasst(ServerParameter parameter, RetourePosition element) {
            if (element.Status == ElementStatus.Neu)
                return false;
            _ErstelleBenoetigtenMapper(parameter);
            var positionen = Mapper.HoleAlleFuerFilter(parameter, _ErstelleRetourePositionFilter(element.rvwp_key_rvwp));
            return positionen.Any(_VeroeffentilichtOderHatVertrauenslimitUndAntwortErfasstWurde);
        }

        /// <summary>
        /// True when the status is at least 3 or the trust limit is set, and an answer date exists.
        /// Example: status 3 with rvwp_antwort_datum null gives false, so saving is still allowed.
        /// </summary>
        private bool _VeroeffentilichtOderHatVertrauenslimitUndAntwortErfasstWurde(RetourePosition p) {
            return (p.rvwp_status_lieferant >= 3 ||
                    p.rvwp_vertrauenslimit) &&
                   p.rvwp_antwort_datum != null;
        }

        /// <summary>
        /// The key comes from the generator for the caller's parameters and overwrites any key
        /// already on the position.
        /// </summary>
        private void _SetzeSchluessel(RetourePosition rvwp, ServerParameter parameter) {
            var schluessel = _SchluesselGenerator.HoleSchluesselFuer(parameter);
            rvwp.rvwp_key_rvwp = schluessel;
        }

        /// <summary>
        /// Erstellt den Filter für die Suche nach der Retourenposition
        /// <param name="keyRvwp">KeyRvwp für die zu suchende Retourenposition</param
        /// </summary>
        private IList<Filterkriterium> _ErstelleRetourePositionFilter(int keyRvwp) {
            // Equality filter on the single key, used both for HoleRetoureFuer and for the
            // stored-state check in Speichere.
            return Filterkriterium.FilterkriterienFuer(Filtertyp.Suche, Operator.Gleich, "rvwp_key_rvwp", keyRvwp);
        }

         /// <summary>
        /// Erstellt einen Gutschein.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public RetourenGutscheinErstellenAntwort ErstelleGutschein(ServerParameter parameter, int keyRvwp, decimal gutscheinwert) {
            // Resets the stored answer before each call so a previous result is not returned if
            // the callback does not run.
            _GutscheinErstellenAntwort = new RetourenGutscheinErstellenAntwort { Fehler = new FehlerObjekt() };
            try {
                // The callback returns only the error part; the full answer is read back from
                // _GutscheinErstellenAntwort afterwards.
                DbSession.FuehreInTransaktionAus(dbZugriff => _ErstelleGutscheinInTransaktion(dbZugriff, parameter, keyRvwp, gutscheinwert));
                return _GutscheinErstellenAntwort;
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(ex, parameter == null ? String.Empty : parameter.UserId, "IPOS");
                return new RetourenGutscheinErstellenAntwort { Fehler = new FehlerObjekt(FehlerNummer.AllgemeinerSystemfehler) };
            }
        }

        /// <summary>
        /// The voucher manager must receive the transaction's database access before Erstelle so
        /// its work runs within that transaction.
        /// </summary>
        internal FehlerObjekt _ErstelleGutscheinInTransaktion(IDbZugriff dbZugriff, ServerParameter parameter, int keyRvwp, decimal gutscheinwert) {
            _GutscheinVerwalter.InitialisereDbZugriff(dbZugriff);
            _GutscheinErstellenAntwort = _GutscheinVerwalter.Erstelle(parameter, keyRvwp, gutscheinwert);
            return _GutscheinErstellenAntwort.Fehler;
        }

        /// <summary>
        /// Sperrt einen Gutschein.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SperreGutschein(ServerParameter parameter, int keyRvwp, int keyGuts) {
            var fehler = new FehlerObjekt();
            try {
                // The lambda assigns the captured fehler variable, which is how the result of the
                // transactional call reaches the return statement.
                DbSession.FuehreInTransaktionAus(dbZugriff => fehler = _SperreGutscheinInTransaktion(dbZugriff, parameter, keyRvwp, keyGuts));
                return fehler;
            }
            catch (Exception ex) {
                LogSchreiber.SchreibeException(ex, parameter == null ? String.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(FehlerNummer.AllgemeinerSystemfehler);
            }
        }

        /// <summary>
        /// Same pattern as voucher creation: hand over the transaction's database access, then
        /// block the voucher for the given return position and voucher key.
        /// </summary>
        internal FehlerObjekt _SperreGutscheinInTransaktion(IDbZugriff dbZugriff, ServerParameter parameter, int keyRvwp, int keyGuts) {
            _GutscheinVerwalter.InitialisereDbZugriff(dbZugriff);
            return _GutscheinVerwalter.Sperre(parameter, keyRvwp, keyGuts);
        }
    }
}
