/*
 * Computes order suggestions for articles in place. For each booking quantity whose stock is at or
 * below its minimum and that has a maximum set, it starts from maximum minus stock. It then passes
 * the article's six packaging units and that amount to the stateful packaging calculator. If the
 * calculator reports a mismatch, the calculator's plus or minus difference is added, depending on
 * the article's round-up flag. The result is clamped at zero and written to both Vorschlagsmenge
 * and Menge.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class NosmBestellvorschlagErmittler : INosmBestellvorschlagErmittler
    {
        private readonly IVpeKalkulator _VpeKalkulator;

        public NosmBestellvorschlagErmittler() : this(new VpeKalkulator())
        {
        }

        public NosmBestellvorschlagErmittler(IVpeKalkulator vpeKalkulator)
        {
            _VpeKalkulator = vpeKalkulator;
        }

        public void ErstelleBestellvorschlaege(IList<NosmArtikel> listeNosmArtikel)
        {
            // Null or empty input is ignored without error.
            if (listeNosmArtikel == null || !listeNosmArtikel.Any())
            {
                return;
            }
            // The filter predicate also replaces null booking lists with empty ones, so skipped
            // articles leave with a non-null list.
            foreach (var nosmArtikel in listeNosmArtikel.Where(_PruefeBuchungsmengen))
            {
                _SetzeBestellvorschlagMenge(nosmArtikel);
            }
        }

        private void _SetzeBestellvorschlagMenge(NosmArtikel nosmArtikel)
        {
            foreach (var buchungsmenge in nosmArtikel.Buchungsmengen)
            {
                // Quantities lacking a minimum, with stock above the minimum, or without a maximum
                // keep their existing values.
                if (!_IstMindestmengeErreicht(buchungsmenge) || !IstMaxBestellmengeGesetzt(buchungsmenge))
                {
                    continue;
                }
                decimal bestellvorschlag = _ErmittleVorlaeufigenBestellvorschlag(buchungsmenge);
                // Must run before the correction, which reads IstDieMengePassend and the
                // differences from the calculator's latest calculation.
                _KalkuliereVpeWerte(nosmArtikel, bestellvorschlag);
                bestellvorschlag = _PruefeUndKorrigiereBestellvorschlag(nosmArtikel, bestellvorschlag);
                // The cast truncates any fraction, for example 12.7 becomes 12.
                buchungsmenge.Vorschlagsmenge = (int) bestellvorschlag;
                buchungsmenge.Menge = (int) bestellvorschlag;
            }
        }

        private bool _PruefeBuchungsmengen(NosmArtikel nosmArtikel)
        {
            if (nosmArtikel.Buchungsmengen != null && nosmArtikel.Buchungsmengen.Any())
            {
                return true;
            }
            nosmArtikel.Buchungsmengen = new List<NosmBuchungsmenge>();
            return false;
        }

        private bool IstMaxBestellmengeGesetzt(NosmBuchungsmenge buchungsmenge)
        {
            // Only checks that a maximum exists; zero counts as set.
            return buchungsmenge.abes_max_best != null;
        }

        private bool _IstMindestmengeErreicht(NosmBuchungsmenge buchungsmenge)
        {
            // The minimum is inclusive: with stock 5 and minimum 5, a suggestion is made.
            if (buchungsmenge.abes_min_best != null && buchungsmenge.Bestand <= buchungsmenge.abes_min_best)
            {
                return true;
            }
            return false;
        }

        private decimal _PruefeUndKorrigiereBestellvorschlag(NosmArtikel nosmArtikel, decimal bestellvorschlag)
        {
            if (!_VpeKalkulator.IstDieMengePassend)
            {
                // Each difference is truncated to int before adding. Example: a start of 13,
                // rounding up and DifferenzPlus 2 give 15.
                bestellvorschlag += nosmArtikel.nosm_vpe_aufrunden ? (int) _VpeKalkulator.DifferenzPlus : (int) _VpeKalkulator.DifferenzMinus;
            }
            // Stock above the maximum, or a negative difference, can push the value below zero, so
            // it is floored at zero.
            if (bestellvorschlag < 0)
            {
                bestellvorschlag = 0;
            }
            return bestellvorschlag;
        }

        private decimal _ErmittleVorlaeufigenBestellvorschlag(NosmBuchungsmenge buchungsmenge)
        {
            var maxBestellmenge = buchungsmenge.abes_max_best;
            var bestand = buchungsmenge.Bestand;

            // The caller has already ensured the maximum is set. Example: maximum 20 and stock 7
            // give 13.
            decimal? bestellvorschlag = maxBestellmenge - bestand;

            return bestellvorschlag.Value;
        }

        private void _KalkuliereVpeWerte(NosmArtikel nosmArtikel, decimal bestellvorschlag)
        {
            // The calculator is reset with this article's packaging units for every booking
            // quantity, because its state is shared across articles.
            _VpeKalkulator.SetzeWerteFuer(nosmArtikel.agru_vpe1, nosmArtikel.agru_vpe2, nosmArtikel.agru_vpe3, nosmArtikel.agru_vpe4, nosmArtikel.agru_vpe5, nosmArtikel.agru_vpe6);
            _VpeKalkulator.KalkuliereFuer(bestellvorschlag);
        }
    }
}
