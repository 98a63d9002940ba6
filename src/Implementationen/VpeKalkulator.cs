/*
 * Decides whether a quantity is a sum of the stored pack sizes, each usable any number of times;
 * if not, it steps up and down one unit at a time to the nearest composable whole quantities. Call
 * SetzeWerteFuer first; the results stay in the properties until the next KalkuliereFuer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Implementationen
{
    /// <summary>
    /// Prüft, ob eine Menge aus den Verpackungseinheiten (VPE) des Artikels zusammengesetzt werden kann,
    /// und liefert sonst den Abstand zur nächsthöheren (DifferenzPlus) bzw. nächstniedrigeren (DifferenzMinus, negativ) passenden Menge.
    /// </summary>
    public class VpeKalkulator : IVpeKalkulator
    {
        private List<int> _Vpe = new List<int>();

        public bool IstDieMengePassend { get; private set; }
        public decimal DifferenzPlus { get; private set; }
        public decimal DifferenzMinus { get; private set; }

        public void SetzeWerteFuer(params int?[] vpe)
        {
            _Vpe = vpe.Where(v => v.HasValue && v.Value > 0).Select(v => v.Value).Distinct().ToList();
        }

        public void KalkuliereFuer(decimal menge)
        {
            DifferenzPlus = 0;
            DifferenzMinus = 0;
            var ganzeMenge = (int) Math.Ceiling(menge);
            // With sizes 6 and 10 and quantity 13, oben climbs to 16 (6+10) and unten drops to 12
            // (6+6), giving +3 and -1. A fractional 12.5 never fits and gives +3.5 and -0.5.
            IstDieMengePassend = !_Vpe.Any() || ganzeMenge <= 0 || (menge == ganzeMenge && _IstZusammensetzbar(ganzeMenge));
            if (IstDieMengePassend)
            {
                return;
            }
            var oben = ganzeMenge;
            while (!_IstZusammensetzbar(oben))
            {
                oben++;
            }
            var unten = (int) Math.Floor(menge);
            // If nothing below fits, unten ends at 0 and DifferenzMinus becomes -menge.
            while (unten > 0 && !_IstZusammensetzbar(unten))
            {
                unten--;
            }
            DifferenzPlus = oben - menge;
            DifferenzMinus = unten - menge;
        }

        private bool _IstZusammensetzbar(int menge)
        {
            var moeglich = new bool[menge + 1];
            moeglich[0] = true;
            for (var i = 1; i <= menge; i++)
            {
                moeglich[i] = _Vpe.Any(v => v <= i && moeglich[i - v]);
            }
            return moeglich[menge];
        }
    }
}
