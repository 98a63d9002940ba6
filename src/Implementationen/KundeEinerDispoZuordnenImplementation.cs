/*
 * Lets callers see open dispositions of an article group and article selection, and assign
 * quantities from them to a customer. The load path combines open dispositions with the Diku
 * records that already exist for them, and works out the remaining quantity per position. The save
 * path checks the quantity, opens a session and runs one transaction. Inside it, it initialises
 * every dependency with the transaction's dbZugriff, creates one Diku per position with a freshly
 * generated key, saves them, and then has the processor create the order confirmation. Service
 * methods catch exceptions, log them, and return an empty list or a failure result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen.Buchungen;

namespace Implementationen
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class KundeEinerDispoZuordnenImplementation : IKundeEinerDispoZuordnenPositionService
    {
        private readonly IDikuService _DikuService;
        private readonly IKundeEinerDispoZuordnenMapper _Mapper;
        private readonly ISchluesselGenerator _SchluesselGenerator;
        private readonly IOffeneDisposService _OffeneDisposService;
        private readonly IKundeEinerDispoZuordnenVerarbeiter _KundeEinerDispoZuordnenVerarbeiter;
        /// <summary>
        /// This field is static, so each constructor call replaces the factory for all instances.
        /// _DbSession reads it each time it is called, not when the instance was built.
        /// </summary>
        private static IDbSessionFactory _DbSessionFactory;

        public KundeEinerDispoZuordnenImplementation()
            : this(new DikuImplementation(), new KundeEinerDispoZuordnenVerarbeiter(), new KundeEinerDispoZuordnenMapper(),
                new SchluesselGenerator("diku"), new OffeneDisposImplementation(), new DbSessionFactory())
        {
        }

        private readonly Func<IDbSession> _DbSession = () => _DbSessionFactory.CreateSession();

        public KundeEinerDispoZuordnenImplementation(IDikuService dikuService,
            IKundeEinerDispoZuordnenVerarbeiter kundeEinerDispoZuordnenVerarbeiter,
            IKundeEinerDispoZuordnenMapper mapper, ISchluesselGenerator schluesselGenerator,
            IOffeneDisposService offeneDisposService, IDbSessionFactory factory)
        {
            _DikuService = dikuService;
            _Mapper = mapper;
            _OffeneDisposService = offeneDisposService;
            _KundeEinerDispoZuordnenVerarbeiter = kundeEinerDispoZuordnenVerarbeiter;
            _SchluesselGenerator = schluesselGenerator;
            _DbSessionFactory = factory;
        }

        /// <summary>
        /// This method is left empty. The dependencies are instead initialised for each transaction
        /// in _InitialisiereDbZugriff.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public System.Collections.ObjectModel.ObservableCollection<KundeEinerDispoZuordnenPosition>
            LadeOffeneDisposOhneKundenzuordnung(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // A null result from the mapper becomes an empty collection, so callers never receive
            // null.
            return _Mapper.HoleOffeneDisposOhneKundenzuordnung(serverParameter, keyAgru, keyAaus) ??
                   new System.Collections.ObjectModel.ObservableCollection<KundeEinerDispoZuordnenPosition>();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public System.Collections.ObjectModel.ObservableCollection<KundeEinerDispoZuordnenPosition> LadeOffeneDisposMitKundenzuordnung
            (ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // Starts out empty, so if either load fails the caller still gets an empty list and
            // not an exception.
            System.Collections.ObjectModel.ObservableCollection<KundeEinerDispoZuordnenPosition> liste =
                new System.Collections.ObjectModel.ObservableCollection<KundeEinerDispoZuordnenPosition>();
            try
            {
                System.Collections.ObjectModel.ObservableCollection<OffeneDispos> dispos = LadeOffeneDispos(serverParameter, keyAgru, keyAaus);
                // Loads the existing assignments using the same article group and selection keys
                // as the dispositions.
                System.Collections.ObjectModel.ObservableCollection<Diku> dikus = _DikuService.HoleAlleFuerFilter(serverParameter, _ErstelleFilterFuerDiku(keyAgru, keyAaus));
                liste = _ErzeugeKundeEinerDispoZuordnenPositionObjekte(dispos, dikus);
            }
            catch (Exception ex)
            {
                // The exception is only logged. The FehlerObjekt this call returns is discarded,
                // and the method falls through to return the empty list.
                ElvoNex.LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, new FehlerObjekt(ex.ToString()));
            }
            return liste;
        }

        /// <summary>
        /// Builds two equality criteria on the Diku group and selection columns, matching the keys
        /// that were used to load the dispositions.
        /// </summary>
        protected IList<Filterkriterium> _ErstelleFilterFuerDiku(int keyAgru, byte keyAaus)
        {
            return new List<Filterkriterium>()
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.WIE, Operator.Gleich, "diku_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.WIE, Operator.Gleich, "diku_key_aaus", keyAaus)
            };
        }

        protected System.Collections.ObjectModel.ObservableCollection<KundeEinerDispoZuordnenPosition>
            _ErzeugeKundeEinerDispoZuordnenPositionObjekte(System.Collections.ObjectModel.ObservableCollection<OffeneDispos> dispos, System.Collections.ObjectModel.ObservableCollection<Diku> dikus)
        {
            System.Collections.ObjectModel.ObservableCollection<KundeEinerDispoZuordnenPosition> kundeEinerDispoZuordnenPositionObjekteObservable = new System.Collections.ObjectModel.ObservableCollection<KundeEinerDispoZuordnenPosition>();
            foreach (OffeneDispos pos in dispos)
            {
                // A Diku belongs to a disposition only when order number, position reference,
                // branch key and running number all match. The Menge set below subtracts the
                // received quantity (null counts as 0) and the sum of these Diku quantities from
                // the ordered quantity, then truncates to int. For example, 10 ordered, 3 received
                // and assignments of 1 and 3 leave 3. The result can be negative.
                System.Collections.ObjectModel.ObservableCollection<Diku> zuordnungen = new System.Collections.ObjectModel.ObservableCollection<Diku>(((dikus.Where(x => x.diku_bestnr == pos.bpag_bestnr && x.diku_pos_ref == pos.bpag_pos_ref && x.diku_key_fili == pos.bpag_key_fili && x.diku_lfdnr == pos.bpag_lfd_nr)).ToList()));
                kundeEinerDispoZuordnenPositionObjekteObservable.Add(new KundeEinerDispoZuordnenPosition()
                {
                    Auftragsnummer = pos.bkop_Auftragsnr,
                    Groesse = pos.grps_groesse,
                    Menge = (int) (pos.bpag_menge - (pos.bpag_eing_menge.HasValue ? pos.bpag_eing_menge.Value : 0) -
                                   (zuordnungen.Any() ? zuordnungen.Sum(x => x.diku_menge) : 0)),
                    KeyAgru = pos.bpag_key_agru,
                    KeyAaus = pos.bpag_key_aaus,
                    PosRef = pos.bpag_pos_ref,
                    FiliFili = pos.fili_fili,
                    KeyFili = pos.bpag_key_fili,
                    LfdNr = pos.bpag_lfd_nr,
                    KeyLief = pos.bkop_key_lief,
                    BestNr = pos.bpag_bestnr,
                    Kundenzuordnung = zuordnungen
                });
            }

            // Re-sorts by order number, then branch key, then position reference, replacing the
            // order-number/size order produced by LadeOffeneDispos.
            return
                new System.Collections.ObjectModel.ObservableCollection<KundeEinerDispoZuordnenPosition>(
                    kundeEinerDispoZuordnenPositionObjekteObservable.OrderBy(x => x.Auftragsnummer).ThenBy(x => x.KeyFili).ThenBy(x => x.PosRef).ToList());
        }
        
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis UebernehmeZuordnungen(ServerParameter serverParameter,
            KundeEinerDispoZuordnenUebergabeParameter uebergabeParameter)
        {
            try
            {
                return _UebernehmeZuordnungen(serverParameter, uebergabeParameter);
            }
            catch (Exception exc)
            {
                ElvoNex.LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, new FehlerObjekt(exc.ToString()));
                // Any exception becomes a generic failure result after logging, so the service
                // never throws to the client.
                return Ergebnis.Fehlschlag(ElvoNex.Resourcen.StaticsResourcen.Resourcen["VorgangFehlgeschlagen"]);
            }
        }

        private Ergebnis _UebernehmeZuordnungen(ServerParameter serverParameter,
            KundeEinerDispoZuordnenUebergabeParameter uebergabeParameter)
        {
            // Rejects zero and negative quantities before any session or transaction is opened.
            if (uebergabeParameter.Menge == 0 || uebergabeParameter.Menge < 0)
                return Ergebnis.Fehlschlag(ElvoNex.Resourcen.StaticsResourcen.Resourcen["DispoZuordnungMengeNichtAngegeben"]);

            // Creates a new session for each call. Saving the Diku records and creating the order
            // confirmation both run inside the one transaction whose dbZugriff is passed to the
            // lambda.
            var fehlerObjekt = _DbSession().FuehreInTransaktionAus(dbzugriff => _UebernehmeZuordnungenInEinerTransaktion(serverParameter, uebergabeParameter, dbzugriff));
            // A null FehlerObjekt counts as a failure. Success is returned only for a non-null
            // FehlerObjekt that reports no error.
            return fehlerObjekt != null && !fehlerObjekt.HatFehler() ? Ergebnis.Erfolg() : Ergebnis.Fehlschlag(fehlerObjekt);

        }

        internal FehlerObjekt _UebernehmeZuordnungenInEinerTransaktion(ServerParameter serverParameter, KundeEinerDispoZuordnenUebergabeParameter uebergabeParameter, IDbZugriff dbzugriff)
        {
            // Must run first so that the mapper, key generator, Diku service and processor all
            // work on this transaction's dbZugriff.
            _InitialisiereDbZugriff(dbzugriff);
            // The last argument is false, so each Diku quantity is capped by the passed-in amount
            // and not taken from the position.
            var dikuSpeichernVorgang = UebernehmeSpeicherePositionenKunde(serverParameter,
                uebergabeParameter.Positionen, uebergabeParameter.Kunde, uebergabeParameter.Menge,
                uebergabeParameter.Bemerkung, false);

            // && binds tighter than ||. The method stops if saving reported an error, or if there
            // were no positions, and in both cases returns the save result's Fehler.
            if (dikuSpeichernVorgang.Fehler != null && dikuSpeichernVorgang.Fehler.HatFehler() ||
                (uebergabeParameter.Positionen == null || !uebergabeParameter.Positionen.Any()))
                return dikuSpeichernVorgang.Fehler;

            // Reached only after a successful save of at least one position.
            return
                _ErstelleAuftragsbestaetigung(serverParameter, uebergabeParameter);
        }

        private void _InitialisiereDbZugriff(IDbZugriff dbZugriff)
        {
            _Mapper.InitialisiereMapper(dbZugriff);
            _SchluesselGenerator.InitialisiereSchluesselGenerator(dbZugriff);
            _DikuService.InitialisiereImplementation(dbZugriff);
            _KundeEinerDispoZuordnenVerarbeiter.InitialisiereDbZugriff(dbZugriff);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<IList<Diku>> UebernehmeSpeicherePositionenKunde(ServerParameter serverParameter, IList<KundeEinerDispoZuordnenPosition> positionen, KundSuche kunde, int? menge, string bemerkung, bool bucheAusBeleguebersicht)
        {
            // The customer is checked before the positions, so a missing customer fails even when
            // the position list is empty.
            if (kunde == null)
                return Ergebnis<IList<Diku>>.Fehlschlag(ElvoNex.Resourcen.StaticsResourcen.Resourcen["KundeFehlt"], null);
            // An empty or null position list counts as a success with an empty list, and nothing
            // is saved.
            if (positionen == null || !positionen.Any())
                return Ergebnis<IList<Diku>>.Erfolg(new List<Diku>());
            IList<Diku> dikuListe = _ErzeugeDikuObjekte(serverParameter, positionen, kunde, menge, bemerkung, bucheAusBeleguebersicht);
            // A null result from the save is treated as success.
            var speichern = _DikuService.SpeichereListe(serverParameter, dikuListe);
            if (speichern != null && speichern.HatFehler())
                return Ergebnis<IList<Diku>>.Fehlschlag(speichern, null);
            return Ergebnis<IList<Diku>>.Erfolg(dikuListe);
        }

        private IList<Diku> _ErzeugeDikuObjekte(ServerParameter serverParameter,
            IEnumerable<KundeEinerDispoZuordnenPosition> positionen, KundSuche kunde, int? mengeUebernommen, string bemerkung, bool bucheAusBeleguebersicht)
        {
            // Writes a new key into KeyDiku of each caller-supplied position. This must happen
            // before the projection below, which reads p.KeyDiku.
            _TrageSchluesselInDieZuordnungenEin(serverParameter, positionen);
            int menge = 0;
            if (mengeUebernommen.HasValue)
                menge = mengeUebernommen.Value;
            // The quantity per Diku is the position's full Menge when booking from the document
            // overview. Otherwise it is the smaller of the passed amount and the position's Menge,
            // and a null amount gives 0. For example, amount 5 gives 3 for a position with Menge 3
            // and 5 for one with Menge 8. The amount is applied to every position; it is not split
            // among them.
            return positionen.Select(p => new Diku
            {
                diku_key_diku = p.KeyDiku,
                Mandant = serverParameter.Mandant,
                Status = ElementStatus.Neu,
                diku_anlagedatum = DateTime.Now,
                diku_bemerkung = bemerkung,
                diku_bestnr = p.BestNr,
                diku_editor = serverParameter.Editor,
                diku_key_aaus = p.KeyAaus,
                diku_key_agru = p.KeyAgru,
                diku_key_kund = kunde.kund_key_kund,
                diku_menge = bucheAusBeleguebersicht ? p.Menge : menge > p.Menge ? p.Menge : menge,
                diku_ansart = kunde.adre_ansart,
                diku_key_kdap = kunde.kdap_key_kdap,
                diku_pos_ref = p.PosRef,
                diku_lfdnr = p.LfdNr,
                diku_key_fili = p.KeyFili
            }).ToList();
        }

        private void _TrageSchluesselInDieZuordnungenEin(ServerParameter serverParameter,
            IEnumerable<KundeEinerDispoZuordnenPosition> positionen)
        {
            foreach (KundeEinerDispoZuordnenPosition position in positionen)
            {
                // Asks the generator for one key per position, in enumeration order.
                position.KeyDiku = _SchluesselGenerator.HoleSchluesselFuer(serverParameter);
            }
        }

        private FehlerObjekt _ErstelleAuftragsbestaetigung(ServerParameter serverParameter,
            KundeEinerDispoZuordnenUebergabeParameter parameter)
        {
            // The processor receives the whole transfer parameter, not just the Diku records saved
            // before it.
            var erstelleAB = _KundeEinerDispoZuordnenVerarbeiter.ErstelleFuer(serverParameter, parameter);
            if (!erstelleAB.Erfolgreich())
                return erstelleAB.Fehler;
            // Returns an empty FehlerObjekt rather than null, so the check in
            // _UebernehmeZuordnungen reads it as success.
            return new FehlerObjekt();
        }
        
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public System.Collections.ObjectModel.ObservableCollection<OffeneDispos> LadeOffeneDispos(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // Orders the service's result by order number and then size. A null result from the
            // service is not handled here.
            System.Collections.ObjectModel.ObservableCollection<OffeneDispos> offeneDispos =
                new System.Collections.ObjectModel.ObservableCollection<OffeneDispos>(
                    (_OffeneDisposService.HoleOffeneDispos(serverParameter, keyAgru, keyAaus))
                    .OrderBy(x => x.bkop_Auftragsnr).ThenBy(x => x.grps_groesse).ToList());
            return offeneDispos;
        }
    }
}
