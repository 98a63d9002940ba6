/*
 * Books lists of plus and minus dispo bookings and collects every problem into a FehlerObjekt
 * instead of stopping at the first one. The public entry points first store the discount list and
 * the extended parameters in instance fields. Each booking is then sent to _Buche, which picks the
 * plus or minus path by its runtime type. The plus path drops zero-quantity positions, can split
 * the booking per branch, updates discount keys, saves conditions, writes the returned key into
 * the positions and then calls the plus service. Because this state lives on the instance, calls
 * on the same instance share it, and InitialisiereDispoImplementation decides whether the services
 * receive a database access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Buchungen;
using ElvoNex.Globaledefinitionen.Extensions;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen.Interfaces.Buchungen;
using BuchungDispoMinus = GlobaleDefinitionen.BuchungDispoMinus;
using BuchungDispoPlus = GlobaleDefinitionen.BuchungDispoPlus;
using IBuchungDispoPlus = GlobaleDefinitionen.IBuchungDispoPlus;
using IBuchungDispoMinus = GlobaleDefinitionen.IBuchungDispoMinus;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Implementationen;

// ReSharper disable once CheckNamespace
namespace Implementationen.Buchungen
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class DispoImplementation : IDispoImplementation, IDispoService
    {
        private readonly IDispoMinusService _DispoMinusService;
        private readonly IDispoPlusService _DispoPlusService;
        private readonly IDispoMinusAbgleicher _DispoMinusAbgleicher;
        private readonly IDispoMengenAktualisierer _DispoMengenAktualisierer;
        private readonly IKonditionenSpeicherer _KonditionenSpeicherer;
        private readonly IOptiService _OptiService;
        /// <summary>
        /// Result of the current call; the list entry point replaces it for each record, while
        /// BucheDispoPlusUndDispoMinus fills whatever instance is already here.
        /// </summary>
        private BuchungenFestsortiment _BuchungenFestsortiment;
        /// <summary>
        /// Collects the errors of the current call and is attached to the result's Fehler at the
        /// end.
        /// </summary>
        private FehlerObjekt _Fehler;
        private readonly IDispoPlusRabattschlusselAktualisierer _RabattschlusselAktualisierer;
        /// <summary>
        /// Set by _UebernehmeRabatte and passed to the discount key updater for every plus booking
        /// of a single branch.
        /// </summary>
        private IList<RabattKalkulationPosition> _RabattListe;
        /// <summary>
        /// When null, _SpeichereZuordnungen does nothing, so no EK netto is computed and no
        /// conditions are saved.
        /// </summary>
        private ErweiterteRabattParameter _ErweiterteRabattParameter;
        /// <summary>
        /// Only BucheDispoPlusUndDispoMinus sets this, so the other entry points use whatever value
        /// an earlier call left here; Filialauftrag switches plus bookings to the per-branch split.
        /// </summary>
        private ErweiterteBuchungsParameter _ErweiterteBuchungsParameter;
        private readonly IDispoPlusEkNettoBerechner _DispoPlusEkNettoBerechner;
        private readonly IFilialDispoBuchungenErmittler _FilialDispoBuchungenErmittler;

        /// <summary>
        /// When null, both services are called without a database access.
        /// </summary>
        protected IDbZugriff _DbZugriff;
        /// <summary>
        /// Read again from the server parameters of the first plus booking on each
        /// BucheDispoPlusUndDispoMinus call.
        /// </summary>
        protected bool _MinMaxMengenAutomatischAnlegen;



        #region Konstruktor

        /// <summary>
        /// Wires the concrete default implementations into the injecting constructor.
        /// </summary>
        public DispoImplementation()
            : this(
                new DispoMinusImplementation(),
                new DispoPlusImplementation(),
                new DispoMinusAbgleicher(),
                new DispoPlusRabattschlusselAktualisierer(),
                new DispoPlusEkNettoBerechner(),
                new Implementationen.KonditionenSpeicherer(),
                new DispoMengenAktualisierer(),
                new OptiImplementation(),
                new FilialDispoBuchungenErmittler())
        {
        }

        public DispoImplementation(
            IDispoMinusService dispoMinusService,
            IDispoPlusService dispoPlusService,
            IDispoMinusAbgleicher dispoMinusAbgleicher,
            IDispoPlusRabattschlusselAktualisierer rabattschlusselAktualisierer,
            IDispoPlusEkNettoBerechner dispoPlusEkNettoBerechner,
            IKonditionenSpeicherer konditionenSpeicherer,
            IDispoMengenAktualisierer dispoMengenAktualisierer,
            IOptiService optiService,
            IFilialDispoBuchungenErmittler filialDispoBuchungenErmittler)
        {
            _DispoMinusService = dispoMinusService;
            _DispoPlusService = dispoPlusService;
            _DispoMinusAbgleicher = dispoMinusAbgleicher;
            _RabattschlusselAktualisierer = rabattschlusselAktualisierer;
            _DispoPlusEkNettoBerechner = dispoPlusEkNettoBerechner;

            // Created here so the single-call entry point has non-null targets even before any
            // list call resets them.
            _BuchungenFestsortiment = new BuchungenFestsortiment();
            _Fehler = new FehlerObjekt();
            _KonditionenSpeicherer = konditionenSpeicherer;
            _DispoMengenAktualisierer = dispoMengenAktualisierer;
            _OptiService = optiService;
            _FilialDispoBuchungenErmittler = filialDispoBuchungenErmittler;
        }
        #endregion


        /// <summary>
        /// Each record gets a fresh result and error object, so two records yield two results, each
        /// with only its own errors. Minus is booked before plus here, and neither min/max
        /// quantities nor the extended booking parameters are applied.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<BuchungenFestsortiment> BucheDispoPlusUndDispoMinusListe(IList<GlobaleDefinitionen.Buchungen.DispoBuchungsdaten> dispodaten)
        {
            var buchungen = new List<BuchungenFestsortiment>();
            foreach (var dispodatensatz in dispodaten)
            {
                _BuchungenFestsortiment = new BuchungenFestsortiment();
                _Fehler = new FehlerObjekt();
                _UebernehmeRabatte(dispodatensatz.RabattListe);
                _UebernehmeErweiterteRabatte(dispodatensatz.ErweitertesRabattmodellParameter);
                // Both lists of a record must be non-null, because Any is called on them directly.
                if (dispodatensatz.DispoMinusListe.Any())
                {
                    _BucheDispoMinus(dispodatensatz.DispoMinusListe);
                }

                if (dispodatensatz.DispoPlusListe.Any())
                {
                    _BucheDispoPlus(dispodatensatz.DispoPlusListe);
                }
                _BuchungenFestsortiment.Fehler = _Fehler;
                buchungen.Add(_BuchungenFestsortiment);
            }
            return buchungen;
        }

        /// <summary>
        /// Plus is booked before minus. The min/max quantity update runs before any plus booking,
        /// so its errors come first in the result.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public BuchungenFestsortiment BucheDispoPlusUndDispoMinus(IList<BuchungDispoPlus> dispoPlusListe, IList<BuchungDispoMinus> dispoMinusListe, IList<RabattKalkulationPosition> rabattListe, ErweiterteRabattParameter erweiterteRabattParameter, ErweiterteBuchungsParameter erweiterteBuchungsParameter)
        {
            _UebernehmeRabatte(rabattListe);
            _UebernehmeErweiterteRabatte(erweiterteRabattParameter);
            _UebernehmeErweiterteBuchungsParameter(erweiterteBuchungsParameter);
            _UebernehmeMinMaxMenge(dispoPlusListe);

            _BucheDispoPlus(dispoPlusListe);
            _BucheDispoMinus(dispoMinusListe);
            _BuchungenFestsortiment.Fehler = _Fehler;

            return _BuchungenFestsortiment;
        }

        private void _UebernehmeRabatte(IList<RabattKalkulationPosition> rabattListe)
        {
            _RabattListe = rabattListe;
        }


        private void _UebernehmeErweiterteRabatte(ErweiterteRabattParameter erweitertesRabattmodellParameter)
        {
            _ErweiterteRabattParameter = erweitertesRabattmodellParameter;
        }

        private void _UebernehmeErweiterteBuchungsParameter(ErweiterteBuchungsParameter erweiterteBuchungsParameter)
        {
            _ErweiterteBuchungsParameter = erweiterteBuchungsParameter;
        }

        private void _ErmittleMinMaxMengenAutomatischAnlegen(ServerParameter serverParameter)
        {
            // Boolean server parameter read with a default of false when it cannot be determined.
            _MinMaxMengenAutomatischAnlegen = _OptiService.HoleBoolWertMitDefault(serverParameter, 579, false);
        }

        private void _UebernehmeMinMaxMenge(IList<BuchungDispoPlus> buchungen)
        {
            // Only the first booking's Parameter decides whether quantities are created; that same
            // Parameter is passed to the updater together with the whole list.
            if (buchungen == null || !buchungen.Any()) return;
            var buchung = buchungen.FirstOrDefault();
            _ErmittleMinMaxMengenAutomatischAnlegen(buchung.Parameter);
            if (!_MinMaxMengenAutomatischAnlegen) return;
            _Fehler.AddRange(_DispoMengenAktualisierer.Aktualisiere(buchung.Parameter, buchungen));
        }

        private void _BucheDispoMinus(IList<BuchungDispoMinus> dispoMinusListe)
        {
            if (_ListeIstNullOderLeer(dispoMinusListe)) return;
            // The matcher turns the minus list into the bookings to post, and its order sortiments
            // and messages are copied onto the result.
            IList<IBuchung> buchungen = _AktualisiereDispoMinus(dispoMinusListe);
            _Fehler.AddRange(Buche(buchungen));
        }

        private static bool _ListeIstNullOderLeer(IList<BuchungDispoMinus> dispoMinusListe)
        {
            return dispoMinusListe == null || dispoMinusListe.Count == 0;
        }

        private IList<IBuchung> _AktualisiereDispoMinus(IList<BuchungDispoMinus> dispoMinusListe)
        {
            IList<IBuchung> buchungen = _DispoMinusAbgleicher.Aktualisiere(dispoMinusListe);
            _BuchungenFestsortiment.LieferantenBestellungDetailsListe = _DispoMinusAbgleicher.BestellSortimente;
            _BuchungenFestsortiment.Meldungen = _DispoMinusAbgleicher.Meldungen;
            return buchungen;
        }

        private void _BucheDispoPlus(IEnumerable<BuchungDispoPlus> dispoPlusListe)
        {
            if (dispoPlusListe == null) return;
            // Copies into a new list, so removing emptied bookings later does not change the
            // caller's list.
            IList<IBuchung> buchungen = dispoPlusListe.Cast<IBuchung>().ToList();
            _Fehler.AddRange(Buche(buchungen));
        }

        /// <summary>
        /// Throws ArgumentNullException for a null list and otherwise books every entry, merging
        /// all errors. Afterwards it removes emptied bookings from the passed list itself.
        /// </summary>
        public FehlerObjekt Buche(IList<IBuchung> buchungen)
        {
            _PruefeParameter(buchungen);
            var fehler = new FehlerObjekt();
            foreach (var buchung in buchungen)
            {
                fehler.AddRange(_Buche(buchung));
            }
            _EntferneBuchungenDieKeinePositionenMehrEnthalten(buchungen);
            return fehler;
        }

        public FehlerObjekt BucheDisposEinzeln(IBuchung buchung)
        {
            // A null booking yields an error object with a resource text instead of an exception.
            if (buchung == null) return new FehlerObjekt(StaticsResourcen.Resourcen["DasObjektIstNull"]);
            return _Buche(buchung);
        }

        private void _EntferneBuchungenDieKeinePositionenMehrEnthalten(IList<IBuchung> buchungen)
        {
            // The loop iterates a copy so that removing from the original list does not disturb
            // the iteration.
            IList<IBuchung> buchungen2 = buchungen.ToList();
            foreach (var buchung in buchungen2)
            {
                var dispoPlusBuchung = buchung as BuchungDispoPlus;
                if (dispoPlusBuchung != null
                    && !dispoPlusBuchung.Positionen.Any())
                {
                    buchungen.Remove(buchung);
                    // Once a plus booking is removed, the loop ends, so later bookings in the list
                    // are not checked in that call.
                    break;
                }
                var dispoMinusBuchung = buchung as BuchungDispoMinus;
                if (dispoMinusBuchung != null
                    && !dispoMinusBuchung.Positionen.Any())
                {
                    buchungen.Remove(buchung);
                }
            }
        }

        public void InitialisiereDispoImplementation(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
            // The discount key updater gets the same database access.
            _RabattschlusselAktualisierer.Initialisiere(dbZugriff);
        }

        #region Private Methoden

        /// <summary>
        /// Types other than plus or minus bookings are skipped and produce an empty error object.
        /// </summary>
        private FehlerObjekt _Buche(IBuchung buchung)
        {
            var dispoPlus = buchung as BuchungDispoPlus;
            if (dispoPlus != null)
            {
                return _BucheDispoPlus(dispoPlus);
            }
            var dispoMinus = buchung as BuchungDispoMinus;
            if (dispoMinus != null)
            {
                return _BucheDispoMinus(dispoMinus);
            }
            return new FehlerObjekt();
        }

        private FehlerObjekt _BucheDispoPlus(BuchungDispoPlus dp)
        {
            // A null parameter object or Filialauftrag false books the plus booking for a single
            // branch.
            if (_ErweiterteBuchungsParameter != null && _ErweiterteBuchungsParameter.Filialauftrag)
            {
                return _BucheDispoPlusFuerMehrereFilialen(dp);
            }
            return _BucheDispoPlusFuerEineFiliale(dp);
        }

        private FehlerObjekt _BucheDispoPlusFuerMehrereFilialen(BuchungDispoPlus dp)
        {
            dp.Positionen = _EntfernePositionenMitMengeNullAus(dp);
            if (_DieBuchungEnthaeltKeinePositionen(dp)) return new FehlerObjekt();
            var filialDispoBuchungen = _FilialDispoBuchungenErmittler.ErstelleDispobungenFuerDieFilialen(dp, _ErweiterteBuchungsParameter);
            // && binds tighter than ||, so this returns when a fatal error occurs, or when any
            // error occurs and no content came back. Non-fatal errors that come with content are
            // kept, and each branch booking is then booked.
            if (filialDispoBuchungen.FatalFehlerhaft() || filialDispoBuchungen.Fehlerhaft() && filialDispoBuchungen.Inhalt == null) return filialDispoBuchungen.Fehler;
            var fehler = new FehlerObjekt();
            fehler.AddRange(filialDispoBuchungen.Fehler);
            foreach (var dispoPlusZuBuchen in filialDispoBuchungen.Inhalt)
            {
                fehler.AddRange(_BucheDispoPlusFuerEineFiliale(dispoPlusZuBuchen));
            }
            return fehler;
        }

        /// <summary>
        /// Steps run in order: filter zero quantities, update discount keys, save conditions, then
        /// book. The first step that reports errors ends the method without posting. dp.Positionen
        /// is replaced by the filtered list, so the caller sees the change.
        /// </summary>
        private FehlerObjekt _BucheDispoPlusFuerEineFiliale(BuchungDispoPlus dp)
        {
            dp.Positionen = _EntfernePositionenMitMengeNullAus(dp);
            if (_DieBuchungEnthaeltKeinePositionen(dp)) return new FehlerObjekt();

            FehlerObjekt fehler = _RabattschlusselAktualisierer.Aktualisiere(dp, _RabattListe);
            if (fehler.HatFehler())
            {
                return fehler;
            }

            fehler.AddRange(_SpeichereZuordnungen(dp));
            if (fehler.HatFehler())
            {
                return fehler;
            }

            if (_DbZugriff == null) return _DispoPlusService.Buche(new List<BuchungDispoPlus>() { dp });
            return _DispoPlusService.Buche(new List<BuchungDispoPlus>() { dp }, _DbZugriff);
        }

        private FehlerObjekt _SpeichereZuordnungen(BuchungDispoPlus dp)
        {
            if (_ErweiterteRabattParameter == null)
            {
                return new FehlerObjekt();
            }

            // EK netto is computed on the positions before the conditions are saved.
            _DispoPlusEkNettoBerechner.BerechneEkNettoFuer(dp.Positionen, _ErweiterteRabattParameter);

            var fehler = _KonditionenSpeicherer.SpeichereKonditionen(dp.Parameter, _ErweiterteRabattParameter.AkekListe);

            if (fehler.HatFehler())
            {
                return fehler;
            }

            // The key of the newly saved condition is carried back in EingefuegterSchluessel and
            // written onto every position.
            fehler.AddRange(_TrageSchluesselInBuchungspositionenEin(dp.Positionen, fehler.EingefuegterSchluessel));
            return fehler;
        }

        private FehlerObjekt _TrageSchluesselInBuchungspositionenEin(IEnumerable<BuchungDispoPlusPosition> positionen, string eingefuegterSchluessel)
        {
            // A missing key is not an error, and the positions stay unchanged.
            if (string.IsNullOrEmpty(eingefuegterSchluessel)) return new FehlerObjekt();
            int keyAkez;
            // A key that is not an integer is reported with its text. For example, "42" sets
            // KeyAkez to 42 on each position.
            if (!int.TryParse(eingefuegterSchluessel, out keyAkez))
            {
                return new FehlerObjekt("Fehler beim Wandeln der Zuordnung: " + eingefuegterSchluessel);
            }
            EnumerableExtensions.Each(positionen, 
                x =>
            {
                x.KeyAkez = keyAkez;
            });
            return new FehlerObjekt();
        }


        private IList<BuchungDispoPlusPosition> _EntfernePositionenMitMengeNullAus(IBuchungDispoPlus dp)
        {
            // Only exactly zero is removed, so quantities 3, 0 and -2 keep 3 and -2.
            return dp.Positionen.Where(position => position.Menge != 0).ToList();
        }

        private bool _DieBuchungEnthaeltKeinePositionen(BuchungDispoPlus dp)
        {
            return dp.Positionen.Count == 0;
        }

        private FehlerObjekt _BucheDispoMinus(BuchungDispoMinus dm)
        {
            // Same filtering and empty check as the plus path, but without discount or condition
            // handling.
            dm.Positionen = _EntfernePositionenMitMengeNullAus(dm);
            if (_DieBuchungEnthaeltKeinePositionen(dm)) return new FehlerObjekt();
            if (_DbZugriff == null) return _DispoMinusService.Buche(new List<BuchungDispoMinus>() { dm });
            return _DispoMinusService.Buche(new List<BuchungDispoMinus>() { dm }, _DbZugriff);
        }


        private IList<BuchungDispoMinusPosition> _EntfernePositionenMitMengeNullAus(IBuchungDispoMinus dm)
        {
            return dm.Positionen.Where(position => position.Menge != 0).ToList();
        }

        private bool _DieBuchungEnthaeltKeinePositionen(BuchungDispoMinus dm)
        {
            return dm.Positionen.Count == 0;
        }

        /// <summary>
        /// Only null is rejected; an empty list passes and books nothing.
        /// </summary>
        private void _PruefeParameter(IList<IBuchung> buchungen)
        {
            if (buchungen == null)
            {
                throw new ArgumentNullException("buchungen");
            }
        }

        #endregion

        /// <summary>
        /// Each entry must implement IBuchungDispoPlus, otherwise Cast throws before any booking is
        /// made. Each booking's Einkaufskonditionen become the extended discount parameters before
        /// it is booked, and the last one stays on the instance after the call.
        /// </summary>
        public FehlerObjekt BucheDispoplusMitErweitertenRabatten(IList<IBuchung> buchungen)
        {
            _PruefeParameter(buchungen);
            var fehler = new FehlerObjekt();
            foreach (var buchung in buchungen.Cast<IBuchungDispoPlus>().ToList())
            {
                _UebernehmeErweiterteRabatte(buchung.Einkaufskonditionen);
                fehler.AddRange(_Buche(buchung));
            }
            _EntferneBuchungenDieKeinePositionenMehrEnthalten(buchungen);
            return fehler;
        }
    }
}
