/*
 * Serves AnbPosition data through WCF operations (each public operation marked with
 * OperationBehavior allows impersonation) and delegates the actual reads and writes to the mapper
 * and a set of injected helpers. Position queries pass through _AktualisiereFuer, which zeroes
 * some booking quantities on DesAdv positions and lets the sortiment finder fill in sortiments
 * before the collection is returned. A booking goes to the booking service first and, only if
 * requested and successful, to the first-distribution helper. A distribution that is applied
 * directly goes through a freshly created booking processor. Most operations log failures with the
 * user id and rethrow, while a few return a FehlerObjekt instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Globaledefinitionen.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using ElvoNex.Tools.Basis;
using GlobaleDefinitionen.Extensions;
using ElvoNex.Implementationen.Buchungen;

namespace Implementationen
{
    /// <summary>
    /// Derives from ImplementationenBasis, which supplies the Mapper property used throughout; the
    /// other helpers sit in fields so the constructors can substitute them.
    /// </summary>
    public class AnbPositionImplementation : ImplementationenBasis<AnbPosition, IAnbPositionMapper>, IAnbPositionService
    {
        private readonly IAnbPositionSortimentErmittler _AnbPositionSortimentErmittler;
        private readonly IAnbRabattSpeicherer _AnbRabattSpeicherer;
        private readonly IAnbSaisonAenderungDurchfuehrer _AnbSaisonAenderungDurchfuehrer;
        private readonly IAnbBuchungService _AnbBuchungService;
        private readonly IAnbVerteilungAendernImplementation _VerteilungAendernImplementation;
        /// <summary>
        /// A factory rather than one instance: each call to _BucheVerteilung asks it for a new
        /// processor, and because it is internal, code in the same assembly can replace it.
        /// </summary>
        internal Func<IBuchungsverarbeiter> _Buchungsverarbeiter = () => new Buchungsverarbeiter();
        private readonly IAnbErstverteilungDurchfuehrer _VerteilungDurchfuehrer;
        private readonly IAkekService _AkekService;
        private readonly IAnbKonditionAktualisierer _AnbKonditionAktualisierer;
        private readonly IPcNameErsteller _PcNameErsteller;
        private readonly IAeanService _AeanService;
        /// <summary>
        /// Filter list that AktualisiereStatus assembles; it is replaced by a new list on every
        /// call and read only by the mapper call that follows.
        /// </summary>
        private List<Filterkriterium> _Filter;
        /// <summary>
        /// Result container that _InitialisiereListen replaces on each HoleAnbPositionsListenFuer
        /// call; that call returns it as is, so the caller receives this very object.
        /// </summary>
        private ElvoNex.WinWa.Artikelverwaltung.AnbPositionsListen _AnbPositionsListen;

        /// <summary>
        /// Wires the concrete default helpers into the full constructor, so every injected field is
        /// set.
        /// </summary>
        public AnbPositionImplementation()
            : this(new AnbPositionMapper(), new AnbPositionSortimentErmittler(), new AnbRabattSpeicherer(),
                   new AnbSaisonAenderungDurchfuehrer(), new AnbBuchungImplementation(), new AnbVerteilungAendernImplementation(),
                   new AnbErstverteilungDurchfuehrer(), new AkekImplementation(), new AnbKonditionAktualisierer(),
                   new PcNameErsteller(), new AeanImplementation())

        {

        }
        /// <summary>
        /// Full constructor: it stores each injected helper unchanged and hands the mapper to the
        /// base class.
        /// </summary>
        public AnbPositionImplementation(IAnbPositionMapper mapper, IAnbPositionSortimentErmittler sortimentErmittler, IAnbRabattSpeicherer rabattSpeicherer, IAnbSaisonAenderungDurchfuehrer anbSaisonAenderungDurchfuehrer,
                                         IAnbBuchungService buchungService, IAnbVerteilungAendernImplementation verteilungAendernImplementation, IAnbErstverteilungDurchfuehrer verteilungDurchfuehrer, IAkekService akekService,
                                         IAnbKonditionAktualisierer anbKonditionAktualisierer, IPcNameErsteller pcNameErsteller, IAeanService aeanService)
            : base(mapper)
        {
            _AnbPositionSortimentErmittler = sortimentErmittler;
            _AnbRabattSpeicherer = rabattSpeicherer;
            _AnbSaisonAenderungDurchfuehrer = anbSaisonAenderungDurchfuehrer;
            _AnbBuchungService = buchungService;
            _VerteilungAendernImplementation = verteilungAendernImplementation;
            _VerteilungDurchfuehrer = verteilungDurchfuehrer;
            _AkekService = akekService;
            _AnbKonditionAktualisierer = anbKonditionAktualisierer;
            _PcNameErsteller = pcNameErsteller;
            _AeanService = aeanService;
        }

        /// <summary>
        /// Shorter constructor that also passes a session factory to the base. It leaves
        /// _VerteilungAendernImplementation, _VerteilungDurchfuehrer, _AnbKonditionAktualisierer,
        /// _PcNameErsteller and _AeanService null. Distribution, condition saving and GTIN search
        /// therefore need an instance built through one of the other constructors.
        /// </summary>
        public AnbPositionImplementation(IAnbPositionMapper mapper, IAnbPositionSortimentErmittler sortimentErmittler, IAnbRabattSpeicherer rabattSpeicherer, IAnbSaisonAenderungDurchfuehrer anbSaisonAenderungDurchfuehrer,
                                         IAnbBuchungService buchungService, IDbSessionFactory sessionFactory, IAkekService akekService)
            : base(mapper, sessionFactory)
        {
            _AnbPositionSortimentErmittler = sortimentErmittler;
            _AnbRabattSpeicherer = rabattSpeicherer;
            _AnbSaisonAenderungDurchfuehrer = anbSaisonAenderungDurchfuehrer;
            _AnbBuchungService = buchungService;
            _AkekService = akekService;
        }

        [OperationBehavior(Impersonation=ImpersonationOption.Allowed)]
        public List<int> AktualisiereBestellstatus(ServerParameter serverParameter, List<int> bestellNummern, byte status)
        {
            try
            {
                // The mapper reports problems through a FehlerObjekt rather than throwing. An
                // error is turned into an exception so that it reaches the catch below, where it
                // is logged and then rethrown to the caller.
                var fehlerObjekt = Mapper.AktualisiereBestellstatus(serverParameter, bestellNummern, status);
                if (fehlerObjekt.HatFehler())
                {
                    throw new Exception(fehlerObjekt.Fehlermeldungen.ToString());
                }

                // On success the input list comes back unchanged, not a list read back from the
                // mapper.
                return bestellNummern;
            }
            catch (Exception exception)
            {
                // Uses an empty user id when no server parameter was sent, so that logging still
                // works; the bare throw keeps the original stack trace.
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt VerteilungAnwenden(ServerParameter serverParameter, GlobaleDefinitionen.Buchungen.BuchungVerteilung parameter)
        {
            try
            {
                return _VerteilungAnwenden(serverParameter, parameter);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        private FehlerObjekt _VerteilungAnwenden(ServerParameter serverParameter, GlobaleDefinitionen.Buchungen.BuchungVerteilung parameter)
        {
            FehlerObjekt fehler;
            // A newly chosen distribution key is written first. If that step reports an error, the
            // error object is logged and returned, and no booking happens.
            if (_WurdeEinNeuerVerteilschluesselAusgewaehlt(parameter))
            {
                fehler = _VerteilungAendernImplementation.AktualisiereVerteilungVorDemAnwenden(serverParameter, parameter);
                if (fehler != null && fehler.HatFehler())
                {
                    return LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, fehler);
                }
            }
            // Mutates the incoming parameter: server parameter and PC name are stored on the
            // booking itself before the list is built. serverParameter must not be null here
            // because its Editor is read.
            _TrageServerParameterUndPcNameEin(serverParameter, parameter);

            // The distribution parameter is itself an IBuchung, so the list holds exactly that one
            // object.
            IList<IBuchung> buchungen = _ErstelleBuchungenFuerDenVerarbeiter(parameter);
            return _BucheVerteilung(buchungen);
        }

        /// <summary>
        /// Any selected distribution counts as new; null means the existing distribution is kept
        /// and only the booking runs.
        /// </summary>
        private static bool _WurdeEinNeuerVerteilschluesselAusgewaehlt(GlobaleDefinitionen.Buchungen.BuchungVerteilung parameter)
        {
            return parameter.AusgewaehlteVerteilung != null;
        }

        private void _TrageServerParameterUndPcNameEin(ServerParameter serverParameter, GlobaleDefinitionen.Buchungen.BuchungVerteilung parameter)
        {
            parameter.Parameter = serverParameter;
            parameter.PcName = _PcNameErsteller.Erstelle(serverParameter.Editor);
        }

        private IList<IBuchung> _ErstelleBuchungenFuerDenVerarbeiter(GlobaleDefinitionen.Buchungen.BuchungVerteilung parameter)
        {
            return new List<IBuchung>{parameter};
        }

        private FehlerObjekt _BucheVerteilung(IList<IBuchung> buchungen)
        {
            // The processor receives a fresh error object and fills it in place; an object without
            // errors means success.
            FehlerObjekt fehlerObjekt = new FehlerObjekt();
            IBuchungsverarbeiter buchungsverarbeiter = _Buchungsverarbeiter();
            buchungsverarbeiter.Buche(buchungen, fehlerObjekt);

            return fehlerObjekt;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt AendereVerteilung(ServerParameter serverParameter, IList<BpagParameter> parameterListe, int keyVert)
        {
            try
            {
                // Unlike most operations here, a failure is logged and turned into a generic error
                // object instead of being rethrown.
                return _VerteilungAendernImplementation.AendereVerteilung(serverParameter, parameterListe, keyVert);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                return new FehlerObjekt("Verteilung konnte nicht geaendert werden");
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<BpagParameter> AktualisiereGeprueft(ServerParameter serverParameter, IList<BpagParameter> parameterListe)
        {
            try
            {
                // Returns whatever list the mapper gives back; exceptions are logged and rethrown.
                return Mapper.AktualisiereGeprueft(serverParameter, parameterListe);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<AnbPosition> HoleAlleFuerFilterSuchParameter(ServerParameter serverParameter, AnbAuftragsauswahlFilterParameter auftragsauswahlFilterParameter)
        {
            try
            {
                ObservableCollection<AnbPosition> anbPositions;
                // The GTIN route is taken only when no article group is given (KeyAgru 0) and a
                // GTIN is present. For example, KeyAgru 5 together with a GTIN still uses the
                // plain query with the filter exactly as sent.
                if (auftragsauswahlFilterParameter.KeyAgru == 0 && !string.IsNullOrEmpty(auftragsauswahlFilterParameter.Gtin))
                {
                    anbPositions = _HoleAlleFuerFilterSuchParameterUndGtin(serverParameter, auftragsauswahlFilterParameter);
                }
                else
                {
                    anbPositions = _HoleAlleFuerFilterSuchParameter(serverParameter, auftragsauswahlFilterParameter);
                }

                // Both routes share the same post-processing, which returns null when the query
                // returned null.
                return _AktualisiereFuer(anbPositions);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }


        private ObservableCollection<AnbPosition> _HoleAlleFuerFilterSuchParameter(ServerParameter serverParameter, AnbAuftragsauswahlFilterParameter auftragsauswahlFilterParameter)
        {
            return Mapper.HoleAlleAnbPositionenFuer(serverParameter, auftragsauswahlFilterParameter); 
        }

        private ObservableCollection<AnbPosition> _HoleAlleFuerFilterSuchParameterUndGtin(ServerParameter serverParameter, AnbAuftragsauswahlFilterParameter auftragsauswahlFilterParameter)
        {
            var positionListe = new ObservableCollection<AnbPosition>(); 
            // Each EAN record found for the GTIN supplies one article group, and the mapper is
            // queried once per group with KeyAgru overwritten on the caller's filter object. With
            // records for groups 5 and 7, two queries run and their results are appended in that
            // order, and the filter is left holding KeyAgru 7. No record gives an empty
            // collection; a repeated group adds the same positions twice.
            var aeans = _AeanService.HoleAlleFuer(serverParameter, auftragsauswahlFilterParameter.Gtin);
            aeans.Each(x =>
            {
                auftragsauswahlFilterParameter.KeyAgru = x.aean_key_agru;
                positionListe.AddRange(Mapper.HoleAlleAnbPositionenFuer(serverParameter, auftragsauswahlFilterParameter));
            });

            return positionListe;
        }

        /// <summary>
        /// Neither wrapped in logging nor marked with OperationBehavior, so exceptions propagate
        /// unchanged to whichever caller wraps them.
        /// </summary>
        public ObservableCollection<AnbPosition> HoleAlleAnbPositionenFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen)
        {
            var gelesenePositionen = Mapper.HoleAlleAnbPositionenFuer(serverParameter, positionen);
            return _AktualisiereFuer(gelesenePositionen);
        }

        /// <summary>
        /// Same flow as HoleAlleAnbPositionenFuer, but with the mapper's query for positions
        /// without an order; HoleAnbPositionsListenFuer also uses it for the new-article list.
        /// </summary>
        public ObservableCollection<AnbPosition> HoleAlleAnbPositionenOhneAuftragFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen)
        {
            var gelesenePositionen = Mapper.HoleAlleAnbPositionenOhneAuftragFuer(serverParameter, positionen);
            return _AktualisiereFuer(gelesenePositionen);
        }

        public ObservableCollection<AnbPosition> HoleAlleAnbPositionenDesAdvFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> ausgewaehltePositionen)
        {
            var gelesenePositionen = Mapper.HoleAlleAnbPositionenDesAdvFuer(serverParameter, ausgewaehltePositionen);
            // The DesAdv query result is narrowed to positions that contain at least one selected
            // size before the common post-processing runs.
            var positionenMitRestmengen = _ErzeugeListeMitGebuchtenPositionen(ausgewaehltePositionen, gelesenePositionen);
            return _AktualisiereFuer(positionenMitRestmengen);
        }

        private ObservableCollection<AnbPosition> _AktualisiereFuer(ObservableCollection<AnbPosition> positionen)
        {
            // A null collection is passed straight back, so every caller of the query methods must
            // cope with null.
            if (positionen == null)
            {
                return null;
            }

            // Quantities are adjusted before sortiments are entered. The returned collection is
            // the one TrageSortimenteEin gives back, which need not be the input instance.
            positionen.Each(_AktualisiereBuchungsmenge);

            return _AnbPositionSortimentErmittler.TrageSortimenteEin(positionen);
        }

        private void _AktualisiereBuchungsmenge(AnbPosition position)
        {
            // Only positions with a DesAdv are touched. On those, every size whose KeyDadk is 0
            // gets booking quantity 0, while sizes with a key keep their quantity.
            if (!position.HatDesAdv())
            {
                return;
            }

            position.Groessen.Where(g => g.KeyDadk == 0)
                             .Each(g => g.BuchungsMenge = 0);
        }

        private ObservableCollection<AnbPosition> _ErzeugeListeMitGebuchtenPositionen(IEnumerable<AnbAusgewaehltePosition> ausgewaehltePositionen, IEnumerable<AnbPosition> ergebnisPositionen)
        {
            var gebuchtePositionenOhneMenge = new ObservableCollection<AnbPosition>();

            // Keeps the result order and adds each position at most once. Example: the selection
            // has KeyDadk 10 with KeyDadpListe [1, 2]. A position with sizes (10, 3) and (10, 2)
            // is kept because the second size matches, while a position whose only size is (11, 1)
            // is dropped.
            foreach (var ergebnisPosition in ergebnisPositionen)
            {
                _SucheInGroessen(ausgewaehltePositionen, ergebnisPosition, gebuchtePositionenOhneMenge);
            }

            return gebuchtePositionenOhneMenge;
        }

        private void _SucheInGroessen(IEnumerable<AnbAusgewaehltePosition> ausgewaehltePositionen, AnbPosition ergebnisPosition, ObservableCollection<AnbPosition> gebuchtePositionen)
        {
            foreach (var groesse in ergebnisPosition.Groessen)
            {
                // A size matches when a single selected entry both has the same KeyDadk and lists
                // its KeyDadp. The break stops after the first match, so a position with several
                // matching sizes is not added twice.
                if (ausgewaehltePositionen.Where(x => x.KeyDadk == groesse.KeyDadk)
                                          .Any(pos => pos.KeyDadpListe.Contains(groesse.KeyDadp)))
                {
                    gebuchtePositionen.Add(ergebnisPosition);
                    break;
                }
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ElvoNex.WinWa.Artikelverwaltung.AnbPositionsListen HoleAnbPositionsListenFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionenMitAuftrag, IList<AnbAusgewaehltePosition> positionenOhneAuftrag, IList<AnbAusgewaehltePosition> positionenFuerDesAdv, IList<AnbAusgewaehltePosition> positionenFuerNeuenArtikel)
        {
            // Initialised before the try, so that even after a failure the caller gets a container
            // with four empty collections rather than null.
            _InitialisiereListen();
            try
            {
                _HoleAnbPositionsListenFuer(serverParameter, positionenMitAuftrag, positionenOhneAuftrag, positionenFuerDesAdv, positionenFuerNeuenArtikel);
            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed. The caller receives whatever lists were filled
                // before the exception, with the rest still empty, and cannot tell a failure from
                // an empty result.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, exception.ToString(), serverParameter.UserId, "IPOS", null);
            }

            return _AnbPositionsListen;
        }

        private void _InitialisiereListen()
        {
            _AnbPositionsListen = new ElvoNex.WinWa.Artikelverwaltung.AnbPositionsListen
            {
                PositionenMitAuftrag = new ObservableCollection<AnbPosition>(),
                PositionenOhneAuftrag = new ObservableCollection<AnbPosition>(),
                PositionenFuerDesAdv = new ObservableCollection<AnbPosition>(),
                PositionenFuerNeuenArtikel = new ObservableCollection<AnbPosition>()
            };
        }

        private void _HoleAnbPositionsListenFuer(ServerParameter serverParameter,
                                                  IList<AnbAusgewaehltePosition> positionenMitAuftrag,
                                                  IList<AnbAusgewaehltePosition> positionenOhneAuftrag,
                                                  IList<AnbAusgewaehltePosition> positionenFuerDesAdv, IList<AnbAusgewaehltePosition> positionenFuerNeueArtikel)
        {
            // Each of the four lists is queried only when its selection is non-null and non-empty;
            // otherwise the empty collection from _InitialisiereListen stays. A query that yields
            // null replaces that empty collection with null.
            if (positionenMitAuftrag != null && positionenMitAuftrag.Any())
            {
                _AnbPositionsListen.PositionenMitAuftrag = HoleAlleAnbPositionenFuer(serverParameter, positionenMitAuftrag);
            }

            if (positionenOhneAuftrag != null && positionenOhneAuftrag.Any())
            {
                _AnbPositionsListen.PositionenOhneAuftrag = HoleAlleAnbPositionenOhneAuftragFuer(serverParameter, positionenOhneAuftrag);
            }

            if (positionenFuerDesAdv != null && positionenFuerDesAdv.Any())
            {
                _AnbPositionsListen.PositionenFuerDesAdv = HoleAlleAnbPositionenDesAdvFuer(serverParameter, positionenFuerDesAdv);
            }

            if (positionenFuerNeueArtikel != null && positionenFuerNeueArtikel.Any())
            {
                // New-article positions are read with the same query as positions without an
                // order, only from a different selection.
                _AnbPositionsListen.PositionenFuerNeuenArtikel = HoleAlleAnbPositionenOhneAuftragFuer(serverParameter, positionenFuerNeueArtikel);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public GlobaleDefinitionen.FehlerObjekt UebernehmeRabatte(AnbRabattSpeichernParameter anbRabattSpeichernParameter)
        {
            try
            {
                // The rabatt saver takes its server parameter from inside the parameter object, so
                // logging reads the user id from there.
                return _AnbRabattSpeicherer.SpeichereRabatte(anbRabattSpeichernParameter);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, anbRabattSpeichernParameter.Parameter == null ? string.Empty : anbRabattSpeichernParameter.Parameter.UserId, "IPOS");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<int> UebernehmeSaison(ServerParameter serverParameter, Sais saison, IList<int> artikel, AenderungsInfo info, bool laufendeNummerZurueckSetzen)
        {
            try
            {
                return _AnbSaisonAenderungDurchfuehrer.AktualisiereArtikelSaison(serverParameter, saison, artikel, info, laufendeNummerZurueckSetzen);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt UebernehmeAuftragsSaison(ServerParameter serverParameter, int saison, IList<int> bkopBestnr)
        {
            try
            {
                // A failure becomes an error object with a fixed message, whereas UebernehmeSaison
                // above rethrows instead.
                return _AnbSaisonAenderungDurchfuehrer.AktualisiereAuftragsSaison(serverParameter, saison, bkopBestnr);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                return new FehlerObjekt("Auftragssaison konnte nicht geaendert werden");
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt Buche(ServerParameter serverParameter, AnbBuchungsParameter anbBuchungsParameter, bool laufendeNummerZurueckSetzen)
        {
            try
            {
                return _Buche(serverParameter, anbBuchungsParameter, laufendeNummerZurueckSetzen);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        private FehlerObjekt _Buche(ServerParameter serverParameter, AnbBuchungsParameter anbBuchungsParameter, bool laufendeNummerZurueckSetzen)
        {
            // When a distribution follows the booking, label printing moves from the individual
            // receipt bookings to the parameter as a whole. Example: of three WeBuchungen, one has
            // DruckeEtikett set; the parameter then gets DruckeEtikett true and all three bookings
            // get false. Without a distribution, the per-booking flags stay as they were sent.
            if (anbBuchungsParameter.VerteilungDurchfuehren)
            {
                var buchungMitEtikettdruck = anbBuchungsParameter.WeBuchungen.FirstOrDefault(x => x.DruckeEtikett);
                anbBuchungsParameter.DruckeEtikett = buchungMitEtikettdruck != null;
                foreach (var weBuchung in anbBuchungsParameter.WeBuchungen)
                {
                    weBuchung.DruckeEtikett = false;
                }
            }

            var fehlerObjekt = _AnbBuchungService.Buche(serverParameter, anbBuchungsParameter, laufendeNummerZurueckSetzen);
            // A null or failing result from the booking service ends the call here, so no
            // distribution runs after a failed booking; a null result is passed back as null.
            if (fehlerObjekt == null || fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }

            return _FuehereVerteilungDurch(serverParameter, anbBuchungsParameter);
        }

        private FehlerObjekt _FuehereVerteilungDurch(ServerParameter serverParameter, AnbBuchungsParameter anbBuchungsParameter)
        {
            // Nothing to distribute counts as success, so an error object without errors is
            // returned.
            if (!anbBuchungsParameter.VerteilungDurchfuehren)
            {
                return new FehlerObjekt();
            }

            try
            {
                // InitialisiereService has to receive this instance before FuehreVerteilungDurch
                // is called.
                _VerteilungDurchfuehrer.InitialisiereService(this);
                return _VerteilungDurchfuehrer.FuehreVerteilungDurch(serverParameter, anbBuchungsParameter);
            }
            catch (Exception exception)
            {
                // An exception here is logged and rethrown, and then logged a second time by the
                // catch in Buche.
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt AktualisiereStatus(ServerParameter serverParameter, IList<AnbDesAdvKeys> desAdvKeys)
        {
            FehlerObjekt fehlerObjekt;
            try
            {
                // A new list for every call, so keys from an earlier call never carry over; an
                // empty key list hands the mapper an empty filter.
                _Filter = new List<Filterkriterium>();
                foreach (var key in desAdvKeys)
                {
                    _ErzeugeListeMitFuer(key);
                }

                // The whole filter goes to the mapper in one call, and its FehlerObjekt is
                // returned as is.
                fehlerObjekt = Mapper.AktualisiereStatus(serverParameter, _Filter);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }

            return fehlerObjekt;
        }

        private void _ErzeugeListeMitFuer(AnbDesAdvKeys key)
        {
            // Each key yields one group marked Oder that holds two Und equality checks, one on
            // dadp_key_dadk and one on dadp_key_dadp. The keys (4, 7) and (4, 8) therefore give
            // two such groups, one per key pair.
            var keyDadk = new Filterkriterium { Filtertyp = Filtertyp.Und, Tabellenfeld = "dadp_key_dadk", Operator = Operator.Gleich, Wert = key.KeyDadk };
            var keyDadp = new Filterkriterium { Filtertyp = Filtertyp.Und, Tabellenfeld = "dadp_key_dadp", Operator = Operator.Gleich, Wert = key.KeyDadp };

            _Filter.Add(new Filterkriterium { Filtertyp = Filtertyp.Oder, FilterListe = new List<Filterkriterium> { keyDadk, keyDadp } });
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public List<Akek> HoleEinkaufskonditionenFuer(ServerParameter serverParameter, IList<int> akezListe)
        {
            try
            {
                // Conditions for the given assignments are read and then pruned in place before
                // they are returned.
                var konditionen = _AkekService.HoleFuerZuordnungen(serverParameter, akezListe);
                _EntferneKonditionsgruppeDesLieferanten(konditionen);

                return konditionen;
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty: serverParameter.UserId, "AnbPositionImplementation - HoleEinkaufskonditionenFuer.");
                throw;
            }
        }

        private void _EntferneKonditionsgruppeDesLieferanten(ICollection<Akek> konditionen)
        {
            // Picks conditions with akek_key_raba 15 that have no article group, no order number
            // and a discount of 0. ToList materialises the matches first, because removing items
            // from a List while enumerating a query over it throws.
            var zuEntfernendeKonditionen = konditionen
                                              .Where(x => x.akek_key_raba == 15 &&
                                                          x.akek_key_agru == null &&
                                                          x.akek_bestnr == null &&
                                                          x.akek_rabatt == 0)
                                              .ToList();
            if (!zuEntfernendeKonditionen.Any())
            {
                return;
            }
            foreach (var akek in zuEntfernendeKonditionen)
            {
                // Removes from the caller's collection, so the very list returned by the service
                // shrinks.
                konditionen.Remove(akek);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<Akek> HoleEinkaufskonditionenFuerHerstellerOderLieferant(ServerParameter serverParameter, AnbAkekSelectParameter selectParameter)
        {
            try
            {
                // The service is queried with the filter built below, and the result is pruned as
                // in HoleEinkaufskonditionenFuer.
                var konditionen = _AkekService.HoleLieferantenKonditionen(serverParameter, _ErstelleFilterFuerEkKonditionen(selectParameter));
                _EntferneKonditionsgruppeDesLieferanten(konditionen);
                
                return konditionen;
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "AnbPositionImplementation - HoleEinkaufskonditionenFuerHerstellerOderLieferant.");
                throw;
            }
        }

        private IList<Filterkriterium> _ErstelleFilterFuerEkKonditionen(AnbAkekSelectParameter selectParameter)
        {
            // Top-level criteria are joined with Und: akek_deldat and akek_bestnr are null,
            // akek_buchungsrabatt is 0, the supplier key matches, and akek_datum_von is at most
            // MaxLiefertermin. Each nested group is an Oder pair that also accepts null, so an
            // open end date, season, order property or article group does not exclude a row. The
            // date pair keeps conditions that overlap the delivery window: validity from day 10 to
            // day 20 passes a window of 15 to 25, since 10 ≤ 25 and 20 ≥ 15. Bestelleigenschaft is
            // quoted with inner quotes doubled: O'K becomes 'O''K', and null becomes ''.
            return new List<Filterkriterium>
                       {
                           Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.IstNull, "akek_deldat", null),
                           Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.IstNull, "akek_bestnr", null),
                           Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_buchungsrabatt", 0),
                           Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "akek_key_lief", selectParameter.KeyLiefOderHerst),
                           Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.KleinerGleich, "akek_datum_von", selectParameter.MaxLiefertermin),
                           new Filterkriterium
                               {
                                   Filtertyp = Filtertyp.Und,
                                   FilterListe = new List<Filterkriterium>
                                                   {
                                                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.GroesserGleich, "akek_datum_bis", selectParameter.MinLiefertermin),
                                                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.IstNull, "akek_datum_bis", null)
                                                   }
                               },
                           new Filterkriterium
                               {
                                   Filtertyp = Filtertyp.Und,
                                   FilterListe = new List<Filterkriterium>
                                                   {
                                                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.SelectIn, "akek_key_sais", selectParameter.KeyAuftragssaison),
                                                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.IstNull, "akek_key_sais", null)
                                                   }
                               },
                           new Filterkriterium
                               {
                                   Filtertyp = Filtertyp.Und,
                                   FilterListe = new List<Filterkriterium>
                                                   {
                                                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.SelectIn, "akek_beig", "'" + (selectParameter.Bestelleigenschaft ?? string.Empty).Replace("'", "''") + "'"),
                                                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.IstNull, "akek_beig", null)
                                                   }
                               },
                           new Filterkriterium
                               {
                                   Filtertyp = Filtertyp.Und,
                                   FilterListe = new List<Filterkriterium>
                                                   {
                                                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.SelectIn, "akek_key_agru", selectParameter.KeyAgrus),
                                                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.IstNull, "akek_key_agru", null)
                                                   }
                               }
                       };
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ElvoNex.GlobaleDefinitionen.Artikelverwaltung.AnbErweiterteRabatteBuchungsergebnis UebernehmeEinkaufskonditionen(ServerParameter serverParameter, AnbErweiterteRabatteUebernehmenParameter rabattParameter)
        {
            try
            {
                // Starts from an empty result, so the early return below carries non-null lists.
                var buchungsergebnis = _ErstelleNeuesBuchungsergebnisFuerErweiterteRabatte();
                buchungsergebnis.Fehler = _SpeichereEinkaufskonditionen(serverParameter, rabattParameter);

                // If saving fails, nothing is reloaded, and the empty lists go back together with
                // the error.
                if (buchungsergebnis.Fehler.HatFehler())
                {
                    return buchungsergebnis;
                }

                // Conditions are read for the NeueZuordnungen left by the save just before, so
                // this must run after _SpeichereEinkaufskonditionen. The position lists are then
                // reloaded with the search parameters that were sent along.
                buchungsergebnis.AkekListe = _HoleEinkaufskonditionenFuer(serverParameter);
                buchungsergebnis.AnbPositionsListen = _LadeAnbPositionenFuer(serverParameter, rabattParameter.AnbPositionSuchParameter);
                
                return buchungsergebnis;
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                // On an exception, only Fehler is set on a new result, carrying the exception
                // message; nothing is rethrown.
                var buchungsErgebnis = new ElvoNex.GlobaleDefinitionen.Artikelverwaltung.AnbErweiterteRabatteBuchungsergebnis {Fehler = new FehlerObjekt(exception.Message)};
                return buchungsErgebnis;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt UebernehmeLieferscheinRechnungsNummer(ServerParameter serverParameter, IList<int> wkopListe, string lieferscheinNummer, string rechnungsNummer, DateTime? rechnungsDatum)
        {
            try
            {
                // Duplicate numbers are removed so that each record is updated once; for example,
                // [3, 3, 5] becomes [3, 5].
                var eindeutigeWkops = wkopListe.Distinct().ToList();
                return Mapper.AktualisiereWkopDaten(serverParameter, eindeutigeWkops, lieferscheinNummer, rechnungsNummer, rechnungsDatum);
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        /// <summary>
        /// Result with all three parts set to empty objects; UebernehmeEinkaufskonditionen uses it
        /// as its starting point.
        /// </summary>
        private static ElvoNex.GlobaleDefinitionen.Artikelverwaltung.AnbErweiterteRabatteBuchungsergebnis _ErstelleNeuesBuchungsergebnisFuerErweiterteRabatte()
        {
            var buchungsergebnis = new ElvoNex.GlobaleDefinitionen.Artikelverwaltung.AnbErweiterteRabatteBuchungsergebnis
            {
                Fehler = new FehlerObjekt(),
                AkekListe = new List<Akek>(),
                AnbPositionsListen = new ElvoNex.WinWa.Artikelverwaltung.AnbPositionsListen()
            };
            return buchungsergebnis;
        }

        private FehlerObjekt _SpeichereEinkaufskonditionen(ServerParameter serverParameter, AnbErweiterteRabatteUebernehmenParameter rabattParameter)
        {
            var fehlerobjekt = _AnbKonditionAktualisierer.Aktualisiere(serverParameter, rabattParameter);
            // An error is logged here and still returned, so the caller decides what happens next.
            if (fehlerobjekt.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, fehlerobjekt.ToString(), serverParameter.UserId, "IPOS", null);
            }
            return fehlerobjekt;
        }

        private IList<Akek> _HoleEinkaufskonditionenFuer(ServerParameter serverParameter)
        {
            var neueZuordnungen = _AnbKonditionAktualisierer.NeueZuordnungen;
            // Null or empty new assignments yield an empty list without any query. Otherwise the
            // public operation runs, including its pruning and its log-and-rethrow handling.
            return neueZuordnungen == null || !neueZuordnungen.Any() ? new List<Akek>() : HoleEinkaufskonditionenFuer(serverParameter, neueZuordnungen);
        }

        private ElvoNex.WinWa.Artikelverwaltung.AnbPositionsListen _LadeAnbPositionenFuer(ServerParameter serverParameter, AnbPositionSuchParameter suchParameter)
        {
            // Goes through the public operation, which replaces _AnbPositionsListen and swallows
            // its own errors, so a failure here shows up only as empty lists.
            return HoleAnbPositionsListenFuer(serverParameter, suchParameter.SuchpositionenMitAuftrag, suchParameter.SuchpositionenOhneAuftrag, suchParameter.SuchpositionenFuerDesAdv, suchParameter.SuchpositionenFuerNeuenArtikel);
        }
    }
}
