/*
 * Splits a credit amount across selected return positions in proportion to each position's value,
 * writes the two-decimal share into every position that is not yet settled, and saves the list.
 * Verteile runs a fixed order: validate and store the amount, reset the undistributed total, load
 * positions, compute per-position and total values, distribute, then push the rounding difference
 * onto one position. The amount, the per-position sums and the undistributed total live in
 * instance fields between these steps, so concurrent calls on one instance would overwrite each
 * other's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class GutschriftVerteiler : IGutschriftVerteiler
    {
        /// <summary>
        /// Positions whose rvwp_status_lieferant is at or above this value count as settled and
        /// receive no share.
        /// </summary>
        private const int _StatusErledigtGutschrift = 9;

        private readonly IRvwpMapper _RvwpMapper;

        private decimal _GesamtSumme;
        private decimal _GutschriftZuVerteilen;
        /// <summary>
        /// Accumulates the unrounded shares of settled positions so the rounding step does not push
        /// them onto an open position.
        /// </summary>
        private decimal _NichtVerteilt;
        /// <summary>
        /// Rebuilt on every call to _ErmittleSummen, so values from an earlier call never leak into
        /// the next.
        /// </summary>
        private Dictionary<int, decimal> _SumenProRetoure; //Liste des Gesamtwertes (Key = rvwp_key_rvwp)

        public GutschriftVerteiler() : this(new RvwpMapper())
        {
        }

        public GutschriftVerteiler(IRvwpMapper rvwpMapper)
        {
            _RvwpMapper = rvwpMapper;
        }

        /// <summary>
        /// Verteilt die gutschriftsfähigen Werte an der übergebenen Gutschriftsposition anteilig auf alle vorhandenen Retouren-Positionen.
        /// </summary>
        /// <param name="serverParameter">Die Serverparameter</param>
        /// <param name="gutschriftZuVerteilen">Der Gutschriftswert</param>
        /// <param name="ausgewaehlteRetourenKeys">Die selektierten Retouren</param>
        /// <returns></returns>
        public IList<Rvwp> Verteile(ServerParameter serverParameter, decimal gutschriftZuVerteilen, IList<int> ausgewaehlteRetourenKeys)
        {
            // Throws on a null serverParameter, a negative amount or an empty key list, and stores
            // the amount in _GutschriftZuVerteilen for the later steps.
            _PruefeParameter(serverParameter, gutschriftZuVerteilen, ausgewaehlteRetourenKeys);

            _Initialisiere();

            // The keys are passed as one comma-separated string, e.g. keys 3 and 7 become "3,7".
            var rvwpListe = _RvwpMapper.HoleWerteFuer(serverParameter, string.Join(",", ausgewaehlteRetourenKeys));
            if (_IstListeIstUngueltig(rvwpListe))
            {
                ElvoNex.LogSchreiber.SchreibeLogEintrag(ElvoNex.LogLevel.Fehler, "Fehler beim Holen der Rvwp-Liste.", serverParameter.UserId, "GutschriftVerteiler");
                return new List<Rvwp>();
            }

            // A zero credit returns the loaded positions unchanged and skips saving.
            if (gutschriftZuVerteilen == 0M)
            {
                return rvwpListe;
            }

            _ErmittleSummen(rvwpListe);

            // Guards the division by the total in _VerteileGutschriftUndAktualisierePositionen.
            if (_IstDieGesamtsummeGleichNull())
            {
                ElvoNex.LogSchreiber.SchreibeLogEintrag(ElvoNex.LogLevel.Fehler, "Die Summe der Eks darf nicht 0 sein.", serverParameter.UserId, "GutschriftVerteiler");
                return new List<Rvwp>();
            }

            _VerteileAuf(rvwpListe);
            // Must run after _VerteileAuf, because it relies on the rounded shares and on
            // _NichtVerteilt filled there.
            _FuegeRundungsdifferenzZuDerLetztenPositionHinzu(rvwpListe);

            _RvwpMapper.SpeichereGutschrift(serverParameter, rvwpListe);
            return rvwpListe;
        }

        private void _ErmittleSummen(IEnumerable<Rvwp> rvwpListe)
        {
            _SumenProRetoure = new Dictionary<int, decimal>();
            foreach (var r in rvwpListe)
            {
                // Dictionary.Add throws if two loaded positions share the same rvwp_key_rvwp.
                _SumenProRetoure.Add(r.rvwp_key_rvwp, _SummeRetoure(r));
            }

            _GesamtSumme = _SumenProRetoure.Sum(x => x.Value);
        }

        private void _VerteileAuf(IEnumerable<Rvwp> rvwpListe)
        {
            foreach (var rvwp in rvwpListe)
            {
                _VerteileGutschriftUndAktualisierePositionen(rvwp);
            }
        }

        private void _VerteileGutschriftUndAktualisierePositionen(Rvwp rvwp)
        {
            // In Prozent auf alle Retourenpositionen aufteilen
            // Dabei wird der Wert rvwp_gutschriftswert ermittelt und Teil der Retourenposition
            var wertAnteil = _SumenProRetoure.FirstOrDefault(x => x.Key == rvwp.rvwp_key_rvwp).Value / _GesamtSumme * _GutschriftZuVerteilen;

            if(_IstDiePositionErledigt(rvwp))
            {
                _NichtVerteilt += wertAnteil;
            }
            else
            {
                // Math.Round on a decimal with no mode rounds midpoints to the even digit, e.g.
                // 0.125 becomes 0.12.
                rvwp.rvwp_gutschriftswert = System.Math.Round(wertAnteil, 2);
                rvwp.Status = ElementStatus.Geaendert;
            }
        }

        private bool _IstDiePositionErledigt(Rvwp rvwp)
        {
            return rvwp.rvwp_status_lieferant >= _StatusErledigtGutschrift;
        }

        private void _FuegeRundungsdifferenzZuDerLetztenPositionHinzu(IList<Rvwp> rvwpListe)
        {
            // Example: a credit of 10 over three equal open positions gives 3.33 each, sum 9.99,
            // so the difference is 0.01.
            var gesamtWertAnteil = rvwpListe.Where(x => x.rvwp_status_lieferant < _StatusErledigtGutschrift).Sum(x => x.rvwp_gutschriftswert);
            var differenz = _GutschriftZuVerteilen - _NichtVerteilt - gesamtWertAnteil;
            if (_GibtEsKeineRundungsdifferenz(differenz))
            {
                return;
            }
            // Takes the last open position in list order; when every position is settled, no
            // position absorbs the difference.
            var ersteNichtErledigteRvwp = rvwpListe.LastOrDefault(x => x.rvwp_status_lieferant < _StatusErledigtGutschrift);

            if(ersteNichtErledigteRvwp == null)
            {
                return;
            }
            ersteNichtErledigteRvwp.rvwp_gutschriftswert += System.Math.Round(differenz, 2);
        }

        private decimal _SummeRetoure(Rvwp rvwp)
        {
            // Value of one position: quantity × net purchase price plus repair and the two other
            // charges.
            return (rvwp.rvwp_menge * rvwp.rvwp_ek_netto + rvwp.rvwp_reparatur + rvwp.rvwp_sonstiges1 + rvwp.rvwp_sonstiges2);
        }

        private bool _GibtEsKeineRundungsdifferenz(decimal differenz)
        {
            return differenz == 0M;
        }

        private bool _IstListeIstUngueltig(IEnumerable<Rvwp> rvwpListe)
        {
            return rvwpListe == null || !rvwpListe.Any();
        }

        private bool _IstDieGesamtsummeGleichNull()
        {
            return _GesamtSumme == 0M;
        }

        private void _PruefeParameter(ServerParameter serverParameter, decimal gutschriftZuVerteilen, IList<int> ausgewaehlteRetourenKeys)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            if (gutschriftZuVerteilen < 0M)
            {
                throw new ArgumentException("gutschriftsWert");
            }

            if (ausgewaehlteRetourenKeys == null || !ausgewaehlteRetourenKeys.Any())
            {
                throw new ArgumentException("ausgewaehlteRetourenKeys");
            }

            _GutschriftZuVerteilen = gutschriftZuVerteilen;
        }

        private void _Initialisiere()
        {
            _NichtVerteilt = 0M;
        }
    }
}
