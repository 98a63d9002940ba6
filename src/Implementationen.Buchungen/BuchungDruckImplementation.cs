/*
 * Exposes a WCF service that turns print bookings into label print jobs inside a database
 * transaction. The public entry points either take bookings directly or first build them from
 * quantities determined for dispos or stock, and all of them end in Buche. Buche checks the list
 * and opens a session from the shared static factory. Inside the transaction it initialises the
 * print job generator with the data access and then hands it the bookings. On success the result
 * carries the total quantity of the first booking as its key.
 */
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen.Interfaces.Buchungen;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Datenzugriff;

namespace Implementationen.Buchungen
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true), AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class BuchungDruckImplementation : IBuchungDruckService
    {
        /// <summary>
        /// Static, so every construction replaces the factory that all instances read through
        /// _DbSession when they next open a session.
        /// </summary>
        private static IDbSessionFactory _DbSessionFactory;

        /// <summary>
        /// Parameterless constructor for the service host; it passes the default implementations to
        /// the injecting constructor below.
        /// </summary>
        public BuchungDruckImplementation()
            : this(new DbSessionFactory(),
                    new DruckjobErzeuger(),
                    new BuchungDruckErsteller(),
                    new BuchungDruckPositionsErmittler())
        {
        }

        public BuchungDruckImplementation(IDbSessionFactory factory,
            IDruckjobErzeuger druckjobErzeuger,
            IBuchungDruckErsteller buchungDruckErsteller,
            IBuchungDruckPositionsErmittler buchungDruckPositionsErmittler)
        {
            _DbSessionFactory = factory;
            _DruckjobErzeuger = druckjobErzeuger;
            _BuchungDruckErsteller = buchungDruckErsteller;
            _BuchungDruckPositionsErmittler = buchungDruckPositionsErmittler;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt Buche(IList<BuchungDruck> buchungen)
        {
            // Null or empty input returns a fresh FehlerObjekt without opening a session or
            // touching the print job generator.
            if (!_SindBuchungenGueltig(buchungen))
                return new FehlerObjekt();

            // The transaction wraps both initialisation and job creation, so both work with the
            // same data access.
            return _DbSession.Invoke().FuehreInTransaktionAus(dbZugriff => _Buche(buchungen, dbZugriff));
        }

        private bool _SindBuchungenGueltig(IEnumerable<BuchungDruck> buchungen)
        {
            if (buchungen == null)
                return false;

            return buchungen.Any();
        }

        private FehlerObjekt _Buche(IList<BuchungDruck> buchungen, IDbZugriff dbZugriff)
        {
            // The generator must be initialised with this transaction's data access before Erzeuge
            // is called in the next step.
            _InitialisiereDruckErzeuger(dbZugriff);
            return _ErstelleEtikettenFuer(buchungen);
        }

        private void _InitialisiereDruckErzeuger(IDbZugriff dbZugriff)
        {
            _DruckjobErzeuger.Initialisiere(dbZugriff);
        }

        private FehlerObjekt _ErstelleEtikettenFuer(IList<BuchungDruck> buchungen)
        {
            var ergebnis = _DruckjobErzeuger.Erzeuge(_WandleBuchungenFuerDenDruckjobErzeuger(buchungen), 1, null);
            if (!ergebnis.HatFehler())
                ergebnis.EingefuegterSchluessel = buchungen.First().Positionen.Sum(x => x.Menge).ToString();
            return ergebnis;
        }

        private IList<IBuchung> _WandleBuchungenFuerDenDruckjobErzeuger(IEnumerable<BuchungDruck> buchungen)
        {
            return buchungen.Cast<IBuchung>().ToList();
        }

        /// <summary>
        /// Evaluated only when invoked, so the static factory is read each time Buche runs, not
        /// when the instance is created.
        /// </summary>
        private readonly System.Func<IDbSession> _DbSession = () => _DbSessionFactory.CreateSession();
        private readonly IDruckjobErzeuger _DruckjobErzeuger;
        private readonly IBuchungDruckPositionsErmittler _BuchungDruckPositionsErmittler;
        private readonly IBuchungDruckErsteller _BuchungDruckErsteller;

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt BucheFuerAlleDispos(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            // Quantities for open dispos are determined first and then turned into bookings; if no
            // bookings result, Buche returns early.
            return Buche(_ErstelleBuchungenFuerOffenedispos(parameter, keyAgru, keyAaus));
        }

        private IList<BuchungDruck> _ErstelleBuchungenFuerOffenedispos(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            var neueMengen = _BuchungDruckPositionsErmittler.ErmittleMengenFuerDispos(parameter, keyAgru, keyAaus);
            return _BuchungDruckErsteller.Erstelle(parameter, keyAgru, keyAaus, neueMengen);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt BucheFuerAlleBestaende(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            // Same path as for dispos, but the quantities come from stock instead.
            return Buche(_ErstelleBuchungenFuerBestaende(parameter, keyAgru, keyAaus));
        }

        private IList<BuchungDruck> _ErstelleBuchungenFuerBestaende(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            var neueMengen = _BuchungDruckPositionsErmittler.ErmittleMengenFuerBestaende(parameter, keyAgru, keyAaus);
            return _BuchungDruckErsteller.Erstelle(parameter, keyAgru, keyAaus, neueMengen);
        }

        /// <summary>
        /// Der Drucker erfährt den nächsten Etikettendruckjob.
        /// </summary>
        public FehlerObjekt ErstelleNeuenEtikettenDruckjob(BuchungDruck buchung)
        {
            // The flag is set on the shared generator only around this one call; a null booking
            // still forms a one-element list and passes the check in Buche.
            _DruckjobErzeuger.NeueDruckJobsErstellen = true;
            var result = Buche(new List<BuchungDruck>() { buchung });
            _DruckjobErzeuger.NeueDruckJobsErstellen = false;
            return result;
        }
    }
}
