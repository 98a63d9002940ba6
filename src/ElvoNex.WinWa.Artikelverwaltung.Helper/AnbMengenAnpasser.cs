/*
 * Adjusts incoming booking quantities against an existing position and its sizes before they are
 * booked. PasseDispoAn keeps only the position's branch quantities that have a matching size,
 * capping each cancellation at the open amount. PasseWeAn stores the discount model in a field,
 * then appends receipt bookings for positive quantities and minus bookings for the branch's
 * negative quantities, in that order, to one result list. Positive quantities are split over sizes
 * carrying KeyDadk when the position reports HatDesAdv. Under discount model 2 they also get a
 * KeyAkez.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.WinWa.Artikelverwaltung.Helper
{
    public class AnbMengenAnpasser : IAnbMengenAnpasser
    {
        /// <summary>
        /// Holds the model passed to the current PasseWeAn call and is read only by
        /// _IstErweitertesRabattModellAktiv. PasseDispoAn ignores it.
        /// </summary>
        private int _RabattModell;

        /// <summary>
        /// The input objects themselves are changed and returned, not copies. Example: size Menge
        /// 10 and WeMenge 4 give an open amount of 6, so a quantity of -8 becomes -6, while -3
        /// stays -3.
        /// </summary>
        public IList<Buchungsmenge> PasseDispoAn(IList<Buchungsmenge> mengen, AnbPosition vorhanden)
        {
            var buchungsmengen = new List<Buchungsmenge>();
            foreach (var menge in mengen)
            {
                // Quantities for other branches are dropped from the result, not passed through
                // unchanged.
                if (vorhanden.KeyFili != menge.FiliKey)
                {
                    continue;
                }
                // Only the first size with the same PosRef is compared.
                var gesuchte = vorhanden.Groessen.FirstOrDefault(x => x.PosRef == menge.PosRef);
                if (gesuchte == null)
                {
                    continue;
                }
                // True when adding the quantity would take the open amount below zero.
                if (_SollMehrAlsDerOffenDispoStorniertWerden(gesuchte, menge))
                {
                    menge.Menge = -_ErmittelOffneMenge(gesuchte);
                }
                buchungsmengen.Add(menge);
            }

            return buchungsmengen;
        }

        private bool _SollMehrAlsDerOffenDispoStorniertWerden(AnbPositionGroesse gesuchte, Buchungsmenge menge)
        {
            return _ErmittelOffneMenge(gesuchte) + menge.Menge < 0;
        }

        private int _ErmittelOffneMenge(AnbPositionGroesse gesuchte)
        {
            // Open amount is ordered minus already received.
            return gesuchte.Menge - gesuchte.WeMenge;
        }

        public IList<Buchungsmenge> PasseWeAn(IList<Buchungsmenge> mengen, AnbPosition vorhanden, int rabattModell)
        {
            var buchungsMengen = new List<Buchungsmenge>();
            // Must be set before the receipt step, which reads it through
            // _IstErweitertesRabattModellAktiv.
            _RabattModell = rabattModell;

            _ErstelleWareneingangsbuchungen(mengen, buchungsMengen, vorhanden);
            // Runs second, so minus bookings always follow the receipt bookings in the result.
            _ErstelleWareneingangsstornos(mengen, buchungsMengen, vorhanden);

            return buchungsMengen;
        }

        private void _ErstelleWareneingangsbuchungen(IEnumerable<Buchungsmenge> mengen, List<Buchungsmenge> buchungsmengen,
            AnbPosition position)
        {
            var weBuchungsmengen = _ErmittleWareneingngsbuchungen(mengen);
            // Without positive quantities nothing is added and no KeyAkez is set.
            if (weBuchungsmengen == null || !weBuchungsmengen.Any())
            {
                return;
            }

            // Without HatDesAdv the positive input objects are added unsplit.
            var neueBuchungen = (position.HatDesAdv()
                ? _ErstelleWeFuerDesAdv(position, weBuchungsmengen)
                : weBuchungsmengen).ToList();
            buchungsmengen.AddRange(neueBuchungen);

            // Runs after AddRange on the same instances, so the KeyAkez change is visible in the
            // result list.
            _TrageEkKonditionenInWareneingangsbuchungenEin(neueBuchungen, position);
        }

        /// <summary>
        /// Trägt die Eknr/Akez in die Buchungsmengen ein. 
        /// </summary>
        /// <param name="buchungsmengen">Die Buchungsmengen</param>
        /// <param name="auftragsposition">Die Auftragsposition</param>
        private void _TrageEkKonditionenInWareneingangsbuchungenEin(List<Buchungsmenge> buchungsmengen, AnbPosition auftragsposition)
        {
            if (!_IstErweitertesRabattModellAktiv())
            {
                return;
            }

            buchungsmengen.ForEach(b =>
            {
                _TrageEkKonditionenInWEBuchungEin(b, auftragsposition);
            });
        }

        private bool _IstErweitertesRabattModellAktiv()
        {
            // Value 2 selects the extended model; any other value skips the KeyAkez step.
            return _RabattModell == 2;
        }

        private void _TrageEkKonditionenInWEBuchungEin(Buchungsmenge buchung, AnbPosition auftragsposition)
        {
            var akez = _ErmittleEkZuordungFuer(buchung, auftragsposition);
            // Zero means no match, and any KeyAkez already on the booking is kept.
            if (akez == 0)
            {
                return;
            }

            buchung.KeyAkez = akez;
        }

        private int _ErmittleEkZuordungFuer(Buchungsmenge buchung, AnbPosition auftragsposition)
        {
            // If sizes with this PosRef exist, their highest KeyAkez is returned even when it is
            // 0. The fallback below is then not tried.
            var grossenMitEkKonditionen = auftragsposition.Groessen.Where(g => g.PosRef == buchung.PosRef).ToList();
            // Wenn es nun welche für diese Buchungsmenge gibt, dann nehmen wir die....
            if (grossenMitEkKonditionen.Any())
            {
                return grossenMitEkKonditionen.Max(g => g.KeyAkez);
            }

            // ok, gibt es denn überhaupt EK-Konditionen für diese Auftragsposition
            grossenMitEkKonditionen = auftragsposition.Groessen.Where(g => g.KeyAkez > 0).ToList();
            // Reached only when no size shares the PosRef. It takes the highest positive KeyAkez
            // of the whole position, or 0.
            return !grossenMitEkKonditionen.Any() ? 0 : grossenMitEkKonditionen.Max(g => g.KeyAkez);
        }

        private IList<Buchungsmenge> _ErstelleWeFuerDesAdv(AnbPosition position, List<Buchungsmenge> weBuchungsmengen)
        {
            // Only the position's own branch is split, ordered by PosRef.
            var desAdvWeMengen = weBuchungsmengen.Where(b => b.FiliKey == position.KeyFili).OrderBy(y => y.PosRef).ToList();
            if (desAdvWeMengen == null || !desAdvWeMengen.Any())
            {
                // With no own-branch quantity, every receipt quantity passes unchanged, including
                // those with FiliKey 0.
                return weBuchungsmengen;
            }

            var buchungsmengen = new List<Buchungsmenge>();
            buchungsmengen.AddRange(_ErstellWeBuchungenFuerAuftragsfiliale(position, desAdvWeMengen));
            // In this path quantities with FiliKey 0 are left out entirely.
            buchungsmengen.AddRange(_ErstelleWeBuchungenFuerAndereFilialen(position, weBuchungsmengen));

            return buchungsmengen;
        }

        private IEnumerable<Buchungsmenge> _ErstellWeBuchungenFuerAuftragsfiliale(AnbPosition position,
            IEnumerable<Buchungsmenge> buchungFuerAuftragsfiliale)
        {
            var buchungen = new List<Buchungsmenge>();

            foreach (var buchungsmenge in buchungFuerAuftragsfiliale)
            {
                buchungen.AddRange(_ErstelleWeBuchungenFuer(position, buchungsmenge));
            }
            return buchungen;
        }

        private IEnumerable<Buchungsmenge> _ErstelleWeBuchungenFuer(AnbPosition position, Buchungsmenge buchungsmenge)
        {
            // Es wurde die Position überhaupt nicht bedatet, dann passt ja alles
            if (!position.Groessen.Any(g => g.PosRef == buchungsmenge.PosRef && g.KeyDadk > 0))
            {
                // With no size carrying KeyDadk for this PosRef, the original instance passes
                // through.
                return new List<Buchungsmenge> {buchungsmenge};
            }

            var buchungen = new List<Buchungsmenge>();
            // The list gets one booking per used size; the returned remainder is what no size
            // could absorb.
            var rest = _VerteileBuchungsmenge(position, buchungsmenge, buchungen);

            if (rest > 0)
            {
                var letzt = buchungen.Last();
                letzt.Menge += rest;
            }
            return buchungen;
        }

        private int _VerteileBuchungsmenge(AnbPosition position, Buchungsmenge buchungsmenge, List<Buchungsmenge> buchungen)
        {
            // Sortiert nach Menge, damit können wir gleich kleine Mengen verteilen...
            var groessenMitBuchmenge =
                position.Groessen.Where(g => g.PosRef == buchungsmenge.PosRef && g.KeyDadk > 0)
                    .OrderByDescending(y => y.BuchungsMenge).ToList();

            // The cast drops any fractional part of the quantity.
            var offen = (int) buchungsmenge.Menge;

            while (offen > 0)
            {
                // Example with sizes 5, 3, 2 and 7 open: there is no exact or larger match, so 5
                // is taken. Then 2 is an exact match, leaving 0.
                var groesse = _ErmittleGroesseMitPassenderMenge(groessenMitBuchmenge, offen);

                var buchMenge = Math.Min(groesse.BuchungsMenge, offen);

                var buchung = _ErstelleNeueBuchungAus(buchungsmenge, buchMenge, groesse);
                buchungen.Add(buchung);

                offen -= buchMenge;

                // Each size is used at most once, which ends the loop when sizes run out.
                groessenMitBuchmenge.Remove(groesse);
                if (!groessenMitBuchmenge.Any())
                {
                    break;
                }
            }

            return offen;
        }

        /// <summary>
        /// Ermittelt die Größe mit passender Buchmenge.
        /// </summary>
        /// <param name="groessenMitBuchmenge">Die Größen mit Buchungsmenge</param>
        /// <param name="offen">Die Buchungsmenge</param>
        private AnbPositionGroesse _ErmittleGroesseMitPassenderMenge(List<AnbPositionGroesse> groessenMitBuchmenge, int offen)
        {
            // While the list is non-empty this never returns null. If no size equals or exceeds
            // the open amount, all sizes are smaller. With the descending order, the larger pick
            // is the largest size, e.g. 9 rather than 5 for 4 open.
            var groesse = _ErmittleGroesseMitGleicherMenge(groessenMitBuchmenge, offen);
            if (groesse == null)
            {
                groesse = _ErmittleGroesseMitGroessererMenge(groessenMitBuchmenge, offen);
            }
            if (groesse == null)
            {
                groesse = _ErmittleGroesseMitKleinererMenge(groessenMitBuchmenge, offen);
            }
            return groesse;
        }

        private AnbPositionGroesse _ErmittleGroesseMitGleicherMenge(IEnumerable<AnbPositionGroesse> groessen, int offen)
        {
            return groessen.FirstOrDefault(g => g.BuchungsMenge == offen);
        }
        private AnbPositionGroesse _ErmittleGroesseMitGroessererMenge(IEnumerable<AnbPositionGroesse> groessen, int offen)
        {
            return groessen.FirstOrDefault(g => g.BuchungsMenge > offen);
        }
        private AnbPositionGroesse _ErmittleGroesseMitKleinererMenge(IEnumerable<AnbPositionGroesse> groessen, int offen)
        {
            return groessen.FirstOrDefault(g => g.BuchungsMenge < offen);
        }

        private IEnumerable<Buchungsmenge> _ErstelleWeBuchungenFuerAndereFilialen(AnbPosition position,
            IEnumerable<Buchungsmenge> weBuchungsmengen)
        {
            var andereFilialen =
                weBuchungsmengen.Where(x => x.FiliKey != position.KeyFili && x.FiliKey != 0).OrderBy(y => y.FiliNr);
            return andereFilialen;
        }

        private void _ErstelleWareneingangsstornos(IEnumerable<Buchungsmenge> mengen, List<Buchungsmenge> buchungsmengen,
            AnbPosition position)
        {
            var storni = _ErmittleStornobuchungenFuer(mengen, position);

            foreach (var menge in storni)
            {
                // Negating turns the cancellation into a positive amount. It is capped at what the
                // position has received.
                var stornierbareMenge = _ErmittleStornierbareMenge(menge.PosRef, -(int)menge.Menge, position.Groessen);
                // Nothing received means the cancellation yields no booking at all.
                if(stornierbareMenge == 0 )
                {
                    continue;
                }
                _ErstelleMinusbuchungenAus(menge, stornierbareMenge, position.Groessen, buchungsmengen);
            }
        }

        private IEnumerable<Buchungsmenge> _ErmittleStornobuchungenFuer(IEnumerable<Buchungsmenge> mengen,
            AnbPosition position)
        {
            // Negative quantities for other branches are ignored.
            return mengen.Where(m => m.Menge < 0 && m.FiliKey == position.KeyFili).ToList();
        }

        /// <summary>
        /// Ermittelt die stornierbare Menge auf Basis des offenen WE-Menge.
        /// </summary>
        /// <param name="posRef">Die Referenz der Position</param>
        /// <param name="menge">Die Buchmenge, die zurück gebucht werden soll</param>
        /// <param name="groessen">Größen (WE-Mengen), die sich auf die Position beziehen</param>
        /// <returns>Stornierbare Menge</returns>
        private int _ErmittleStornierbareMenge(byte posRef, int menge, IEnumerable<AnbPositionGroesse> groessen)
        {
            // Example: cancelling 8 with 5 received gives 5.
            return Math.Min(menge, _BerechneWeMengeFuer(posRef, groessen));
        }

        /// <summary>
        /// Berechnet die WE-Mengen der Position für die wir die Buchung vornehmen wollen.
        /// </summary>
        /// <param name="posRef">Die Position Referenz</param>
        /// <param name="positionsGroessen">Die Größen die sich auf die Position beziehen</param>
        /// <returns>Die Summe der WE-Mengen der Größen</returns>
        private int _BerechneWeMengeFuer(byte posRef, IEnumerable<AnbPositionGroesse> positionsGroessen)
        {
            var postitionGroessen =
                positionsGroessen.Where(g => g.PosRef == posRef && g.KeyWpag > 0).ToList();

            if (postitionGroessen == null || !postitionGroessen.Any())
            {
                return 0;
            }

            return postitionGroessen.Sum(g => g.WeMenge);
        }

        private void _ErstelleMinusbuchungenAus(Buchungsmenge menge, int stornierbareMenge, IEnumerable<AnbPositionGroesse> groessen, List<Buchungsmenge> buchungsmengen)
        {
            // Es geht darum das zurückgehende absolut zu buchen, weil durch die anderen EAN auch andere Wareneingänge
            // eingebucht werden können
            var absoluteMenge = stornierbareMenge;

            // wir sortieren absteigend nach dem KeyWpag
            var groessenMitWeMenge = groessen.Where(
                g => g.PosRef == menge.PosRef && g.WeMenge > 0).OrderByDescending(g => g.KeyWpag).ToList();

            foreach (var groesse in groessenMitWeMenge)
            {
                // Example with 7 to cancel and WeMenge 4 then 5: the first size books -4, leaving
                // 3, so the second books -3 and the loop ends.
                if (absoluteMenge <= groesse.WeMenge)
                {
                    var weBuchung = _ErstelleNeueBuchungAus(menge, -absoluteMenge, groesse);
                    buchungsmengen.Add(weBuchung);
                }
                else
                {
                    var weBuchung = _ErstelleNeueBuchungAus(menge, -groesse.WeMenge, groesse);
                    buchungsmengen.Add(weBuchung);
                }
                absoluteMenge -= groesse.WeMenge;

                if (absoluteMenge <= 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Zero quantities are neither receipts nor cancellations and are dropped by PasseWeAn.
        /// </summary>
        private List<Buchungsmenge> _ErmittleWareneingngsbuchungen(IEnumerable<Buchungsmenge> mengen)
        {
            return mengen.Where(m => m.Menge > 0).ToList();
        }

        private Buchungsmenge _ErstelleNeueBuchungAus(Buchungsmenge buchung, decimal menge, AnbPositionGroesse groesse)
        {
            // Branch, position and order data come from the source booking and the size keys from
            // the size. KeyAkez is not copied; under model 2 it is set afterwards for receipts
            // only.
            return new Buchungsmenge
            {
                BestKeyFili = buchung.BestKeyFili,
                FiliNr = buchung.FiliNr,
                FiliKey = buchung.FiliKey,
                PosRef = buchung.PosRef,
                Menge = menge,
                OriginalMenge = buchung.OriginalMenge,
                AfskSortiment = buchung.AfskSortiment,
                Sortimentsmenge = buchung.Sortimentsmenge,
                VorgangId = buchung.VorgangId,
                KeyDadk = groesse.KeyDadk,
                KeyDadp = groesse.KeyDadp,
                KeyWpag = groesse.KeyWpag
            };
        }
    }
}
