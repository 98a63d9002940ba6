/*
 * Splits a set of incoming booking quantities for an AnbPosition into goods-receipt quantities
 * and, optionally, negative disposition quantities. Ermittle resets both result lists, copies the
 * position, then fills WareneingangsMengen in a fixed order: first the position's own branch, then
 * the other branches by FiliNr, then entries whose PosRef matches no size. Each step reads how
 * much is still open per size from what earlier steps already added. When RestDisposStornieren is
 * set, any size still open at the end gets a negative entry in DispoMinusMengen. Results stay in
 * instance fields until the next call, so one instance must not run two determinations at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using ElvoNex.GlobaleDefinitionen.Basis.Backend;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace ElvoNex.WinWa.Artikelverwaltung
{
    public class AnbBuchungsmengenErmittler : IAnbBuchungsmengenErmittler
    {
        /// <summary>
        /// Working copy of the position; its sizes supply the open quantities for every step.
        /// </summary>
        private AnbPosition _AnbPositionKopie;

        private readonly IObjektKopierer _Kopierer;

        private WareneingangBuchungsParameter _BuchungsParameter;

        /// <summary>
        /// Filled only by Ermittle; the input entries are added here as they are, with BestKeyFili
        /// overwritten, not copied.
        /// </summary>
        private IList<Buchungsmenge> _WareneingangsMengen;

        private IList<Buchungsmenge> _DispoMinusMengen;

        public IList<Buchungsmenge> WareneingangsMengen
        {
            get
            {
                return _WareneingangsMengen;
            }
            set
            {
                _WareneingangsMengen = value;
            }
        }

        public IList<Buchungsmenge> DispoMinusMengen
        {
            get
            {
                return _DispoMinusMengen;
            }
            set
            {
                _DispoMinusMengen = value;
            }
        }

        /// <summary>
        /// Uses an ObjektKopierer for the position copy and for the split entries.
        /// </summary>
        public AnbBuchungsmengenErmittler()
            : this(new ObjektKopierer())
        {            
        }

        public AnbBuchungsmengenErmittler(IObjektKopierer kopierer)
        {
            _Kopierer = kopierer;
        }

        public void Ermittle(AnbPosition anbPosition, IList<Buchungsmenge> buchungsmengen, WareneingangBuchungsParameter buchungsParameter)
        {
            // Resetting first means that, even with null input, the properties return empty lists
            // and not the previous call's results.
            _InitialisiereListen();
            // True when the position or the list is null; nothing is determined then.
            if (_SindDieParameterGueltig(anbPosition, buchungsmengen))
            {
                return;
            }
            _UbernehmeParameter(anbPosition, buchungsParameter);
            // Runs before the other branches so that the position's own branch uses up the open
            // quantity first.
            _ErstellWeBuchungsmengeFuerAuftragsFiliale(buchungsmengen);
            _ErstelleWeBuchungsmengeFuerAndereFilialen(buchungsmengen);
            _ErstelleWeBuchungsmengeFuerFehlendePosRefs(buchungsmengen);
            // Must run last, because it takes the quantity still open after all goods-receipt
            // entries.
            _EstelleDispoMinusBuchungsmengen();
        }

        private void _ErstellWeBuchungsmengeFuerAuftragsFiliale(IEnumerable<Buchungsmenge> buchungsmengen)
        {
            // With a branch key of 0, every nonzero branch is handled in the next step.
            if (_AnbPositionKopie.KeyFili == 0)
            {
                return;
            }
            var shopArtikel = buchungsmengen.Where(x => x.FiliKey == _AnbPositionKopie.KeyFili && x.FiliKey != 0);
            foreach (var buchungsmenge in shopArtikel)
            {
                _ErgaenzeWeListe(buchungsmenge);
            }
        }

        private void _ErstelleWeBuchungsmengeFuerAndereFilialen(IEnumerable<Buchungsmenge> buchungsmengen)
        {
            var restArtikel = buchungsmengen.Where(x => x.FiliKey != _AnbPositionKopie.KeyFili && x.FiliKey != 0).OrderBy(y => y.FiliNr);
            foreach (var buchungsmenge in restArtikel)
            {
                _ErgaenzeWeListe(buchungsmenge);
            }
        }

        private void _ErstelleWeBuchungsmengeFuerFehlendePosRefs(IEnumerable<Buchungsmenge> buchungsmengen)
        {
            // Entries with FiliKey 0 are ignored here as in the other steps; zero quantities are
            // not skipped in this step.
            var withoutPosref = buchungsmengen.Where(y => y.FiliKey != 0).OrderBy(x => x.FiliNr);
            // Wenn Positionsreferenz in AnbPosition nicht gefunden wird, muss eine WE Buchungsmenge erzeugt werden.
            foreach (var buchungsmenge in withoutPosref)
            {
                var anbGroesse = _AnbPositionKopie.Groessen.FirstOrDefault(x => x.PosRef == buchungsmenge.PosRef);
                if (anbGroesse == null)
                {
                    // The double negation leaves the copy with the original quantity.
                    _FuegeBuchungsmengeFuerWeOhneDispoHinzu(buchungsmenge, -buchungsmenge.Menge);
                }
            }
        }

        private void _ErgaenzeWeListe(Buchungsmenge buchungsmenge)
        {
            // Zero quantities are dropped without touching BestKeyFili.
            if (!_SindBuchungsmengenVorhanden(buchungsmenge))
            {
                return;
            }
            var anbGroesse = _AnbPositionKopie.Groessen.FirstOrDefault(x => x.PosRef == buchungsmenge.PosRef);
            if (anbGroesse == null)
            {
                return;
            }
            // Taken before this entry is added, so it reflects only entries already in the list.
            var offeneMenge = _ErmittleOffeneMenge(anbGroesse);
            if (_BuchungsParameter.DisposNichtReduzieren)
            {
                buchungsmenge.BestKeyFili = null;
            }
            else
            {
                buchungsmenge.BestKeyFili = _BuchungsParameter.BestKeyFili;
            }
            // Example with Offen 5, nothing booked yet and Menge 8: 5 - 8 is negative, so the
            // entry is split into a copy of 5 and a copy of 3. With DisposNichtReduzieren the
            // whole 8 is added unsplit.
            if (offeneMenge - buchungsmenge.Menge >= 0 || _BuchungsParameter.DisposNichtReduzieren)
            {
                _WareneingangsMengen.Add(buchungsmenge);
            }
            else
            {
                // Both copies are made after BestKeyFili was set, so both carry it.
                _FuegeBuchungsmengeFuerWeMitDispoHinzu(buchungsmenge, offeneMenge);
                _FuegeBuchungsmengeFuerWeOhneDispoHinzu(buchungsmenge, offeneMenge - buchungsmenge.Menge);
            }
        }

        private void _FuegeBuchungsmengeFuerWeMitDispoHinzu(Buchungsmenge buchungsmenge, int offeneMenge)
        {
            // If nothing is open, only the surplus copy is added.
            if (offeneMenge == 0)
            {
                return;
            }
            var neueBuchungsmenge = _Kopierer.KopiereObjekt(buchungsmenge);
            neueBuchungsmenge.Menge = offeneMenge;
            _WareneingangsMengen.Add(neueBuchungsmenge);
        }

        private void _FuegeBuchungsmengeFuerWeOhneDispoHinzu(Buchungsmenge buchungsmenge, decimal diff)
        {
            var neueBuchungsmenge = _Kopierer.KopiereObjekt(buchungsmenge);
            // The caller passes open minus quantity, so this is the surplus above the open
            // quantity, a positive value.
            neueBuchungsmenge.Menge = -diff;
            _WareneingangsMengen.Add(neueBuchungsmenge);
        }

        private bool _SindBuchungsmengenVorhanden(Buchungsmenge buchungsmenge)
        {
            return (buchungsmenge.Menge != 0);
        }

        private void _EstelleDispoMinusBuchungsmengen()
        {
            // Without this flag the DispoMinusMengen list stays empty.
            if (!_BuchungsParameter.RestDisposStornieren)
            {
                return;
            }
            foreach (var anbGroesse in _AnbPositionKopie.Groessen)
            {
                var offeneMenge = _ErmittleOffeneMenge(anbGroesse);
                // The open quantity is clamped at 0, so only positive remainders reach here and
                // become negative entries.
                if (offeneMenge != 0)
                {
                    _ErstelleDispoMinusBuchungsmenge(anbGroesse, offeneMenge);
                }
            }
        }

        private void _ErstelleDispoMinusBuchungsmenge(AnbPositionGroesse groesse, int offeneMenge)
        {
            var buchungsmenge = new Buchungsmenge()
            {
                FiliKey = _AnbPositionKopie.KeyFili,
                PosRef = groesse.PosRef,
                Menge = -offeneMenge,
                VorgangId = VorgangAuswahl.DisponiblitaetsMinusBuchung
            };
            _DispoMinusMengen.Add(buchungsmenge);
        }

        /// <summary>
        /// Übernimmt die Parameter und die AnbPosition in lokale Felder. Die AnbPosition wird bei der Übernahme geklont.
        /// </summary>
        private void _UbernehmeParameter(AnbPosition anbPosition, WareneingangBuchungsParameter buchungsParameter)
        {
            _AnbPositionKopie = _Kopierer.KopiereObjekt(anbPosition);
            // Both the caller's position and the copy are normalized, so the caller's object is
            // changed too.
            _PruefeRechnungsDatum(anbPosition);
            _PruefeRechnungsDatum(_AnbPositionKopie);
            _BuchungsParameter = buchungsParameter;
        }

        private void _PruefeRechnungsDatum(AnbPosition anbPosition)
        {
            // A date of 1970-01-01 is treated like a missing date and set to null.
            anbPosition.RechnungsDatum = (anbPosition.RechnungsDatum == null || anbPosition.RechnungsDatum.Value == new DateTime(1970, 01, 01)) ? null : anbPosition.RechnungsDatum;
        }

        private bool _SindDieParameterGueltig(AnbPosition anbPosition, IList<Buchungsmenge> buchungsmengen)
        {
            return (anbPosition == null || buchungsmengen == null);
        }

        private void _InitialisiereListen()
        {
            _WareneingangsMengen = new List<Buchungsmenge>();
            _DispoMinusMengen = new List<Buchungsmenge>();
        } 

        private int _ErmittleOffeneMenge(AnbPositionGroesse anbGroesse)
        {
            // Only entries with a BestKeyFili count as booked against the size; with
            // DisposNichtReduzieren these have null and count for nothing.
            var verbucht = (int)(_WareneingangsMengen.Where(x => x.PosRef == anbGroesse.PosRef && x.BestKeyFili != null).Sum(y => y.Menge));
            var differenz = anbGroesse.Offen - verbucht;
            // Overbooking yields 0, never a negative open quantity.
            return (Math.Max(differenz, 0));
        }
    }
}
