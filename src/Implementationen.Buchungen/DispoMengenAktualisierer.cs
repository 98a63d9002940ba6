/*
 * Writes dispo quantities from bookings into Abes rows. Aktualisiere checks its arguments and
 * stores them, then returns an error object for an empty booking list. Otherwise it walks every
 * position of every booking. For each position with a nonzero quantity it looks up the matching
 * Abes row by mandant, branch, KeyAgru, KeyAaus and PosRef. It creates the row if none exists,
 * updates it only if its abes_max_best is not above 0, and otherwise leaves it alone. All created
 * and changed rows are gathered in _GeaenderteAbesEintraege and saved in a single SpeichereListe
 * call at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using Abes = GlobaleDefinitionen.Abes;

namespace Implementationen.Buchungen
{
    public class DispoMengenAktualisierer : IDispoMengenAktualisierer
    {
        private readonly IAbesService _AbesService;
        private ServerParameter _ServerParameter;
        private IList<BuchungDispoPlus> _Buchungen;
        private IList<Abes> _GeaenderteAbesEintraege;
        /// <summary>
        /// The clock is a replaceable delegate, and whatever it returns is written to abes_editdat
        /// on both created and updated rows.
        /// </summary>
        internal Func<DateTime> _AktuellesDatum = () => DateTime.Now;

        public DispoMengenAktualisierer()
            : this(new ElvoNex.Implementationen.Buchungen.AbesImplementation())
        {
        }

        public DispoMengenAktualisierer(IAbesService abesService)
        {
            _AbesService = abesService;
        }

        /// <summary>
        /// Passes database access on to the Abes service; Aktualisiere does not call this itself.
        /// </summary>
        public void InitialisiereDispoMengenAktualisierer(IDbZugriff dbZugriff)
        {
            _AbesService.InitialisiereImplementation(dbZugriff);
        }

        public FehlerObjekt Aktualisiere(ServerParameter parameter, IList<BuchungDispoPlus> buchungen)
        {
            // Throws for null arguments before any work is done, so nothing is loaded or saved in
            // that case.
            _PruefeParameter(parameter, buchungen);

            return _AktualisiereDispoMengen();
        }

        private FehlerObjekt _AktualisiereDispoMengen()
        {
            if (_DieBuchungslisteIstLeer())
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["DieBuchungslisteIstLeer"]);
            }

            // Reset on each run so rows changed in an earlier call are not saved a second time.
            _GeaenderteAbesEintraege = new List<Abes>();

            _Buchungen.Each(_AktualisiereDispoMengenFuer);

            return _SpeichereDispoMengenInAbes();
        }

        private FehlerObjekt _SpeichereDispoMengenInAbes()
        {
            // When nothing changed, the service is not called and an empty FehlerObjekt is checked
            // instead. An error from saving is logged before it is returned.
            var fehler = _GeaenderteAbesEintraege.Any()
                    ? _AbesService.SpeichereListe(_ServerParameter, _GeaenderteAbesEintraege)
                    : new FehlerObjekt();

            return fehler.HatFehler()
                    ? ElvoNex.LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, fehler)
                    : fehler;
        }

        private void _AktualisiereDispoMengenFuer(BuchungDispoPlus buchung)
        {
            foreach (var position in buchung.Positionen)
            {
                // A quantity of exactly 0 neither creates nor changes a row. Negative quantities
                // are not skipped here.
                if (_BuchungEnthaeltKeineMenge(position))
                {
                    continue;
                }

                var abes = _ErmittleAbesFuer(buchung, position);

                if (abes == null)
                {
                    // The returned row is ignored because it has already been queued for saving.
                    _ErzeugeNeuenAbesSatz(buchung, position);
                    continue;
                }

                // Existing maximum quantities above 0 are kept, so only rows with abes_max_best of
                // 0 or less are overwritten.
                if (_EsSindBereitsDispoMengenHinterlegt(abes))
                {
                    continue;
                }

                _AktualisiereAbes(abes, position);
            }
        }

        private static bool _BuchungEnthaeltKeineMenge(BuchungDispoPlusPosition position)
        {
            return position.Menge == 0;
        }

        private Abes _ErzeugeNeuenAbesSatz(BuchungDispoPlus buchung, BuchungDispoPlusPosition position)
        {
            var jetzt = _AktuellesDatum.Invoke();

            // Minimum is one below the booked quantity. For example, Menge 5 gives min 4 and max
            // 5, and Menge 1 gives min 0 and max 1.
            var abes = new Abes()
            {
                abes_mandant = _ServerParameter.Mandant,
                abes_key_fili = position.KeyFili,
                abes_key_agru = buchung.KeyAgru,
                abes_key_aaus = buchung.KeyAaus,
                abes_pos_ref = position.PosRef,
                abes_min_best = position.Menge - 1,
                abes_max_best = position.Menge,
                abes_editdat = jetzt,
                Status = ElementStatus.Hinzugefuegt
            };

            _GeaenderteAbesEintraege.Add(abes);

            return abes;
        }

        private void _AktualisiereAbes(Abes abes, BuchungDispoPlusPosition position)
        {
            var jetzt = _AktuellesDatum.Invoke();

            abes.abes_min_best = position.Menge - 1;
            abes.abes_max_best = position.Menge;
            abes.abes_editdat = jetzt;
            abes.Status = ElementStatus.Geaendert;

            _GeaenderteAbesEintraege.Add(abes);
        }

        private bool _EsSindBereitsDispoMengenHinterlegt(Abes abes)
        {
            return abes.abes_max_best > 0;
        }

        private Abes _ErmittleAbesFuer(BuchungDispoPlus buchung, BuchungDispoPlusPosition position)
        {
            var filter = _ErstelleFilterFuerAbes(buchung, position);

            // Each position triggers its own service lookup, and if several rows match, the first
            // one is used.
            return _AbesService.HoleAlleFuerFilter(_ServerParameter, filter).FirstOrDefault();
        }

        private IList<Filterkriterium> _ErstelleFilterFuerAbes(BuchungDispoPlus buchung,
            BuchungDispoPlusPosition position)
        {
            // Field names are passed as strings, so a renamed Abes column has to be changed here
            // as well.
            var filter = new List<Filterkriterium>
            {
                _ErzeugeFilterkriterium("abes_mandant", _ServerParameter.Mandant),
                _ErzeugeFilterkriterium("abes_key_fili", position.KeyFili),
                _ErzeugeFilterkriterium("abes_key_agru", buchung.KeyAgru),
                _ErzeugeFilterkriterium("abes_key_aaus", buchung.KeyAaus),
                _ErzeugeFilterkriterium("abes_pos_ref", position.PosRef)
            };

            return filter;
        }

        private Filterkriterium _ErzeugeFilterkriterium(string tabellenfeld, object wert)
        {
            var filter = new Filterkriterium
            {
                Filtertyp = Filtertyp.PrimaerAnzeigen,
                Operator = Operator.Gleich,
                Tabellenfeld = tabellenfeld,
                Wert = wert
            };

            return filter;
        }

        private bool _DieBuchungslisteIstLeer()
        {
            return _Buchungen.Count == 0;
        }

        private void _PruefeParameter(ServerParameter parameter, IList<BuchungDispoPlus> buchungen)
        {
            if (parameter == null)
            {
                // The arguments are stored only after both checks pass, so a failed call leaves
                // the fields from the previous call in place.
                throw new ArgumentNullException("parameter");
            }

            if (buchungen == null)
            {
                throw new ArgumentNullException("buchungen");
            }

            _ServerParameter = parameter;
            _Buchungen = buchungen;
        }
    }
}
