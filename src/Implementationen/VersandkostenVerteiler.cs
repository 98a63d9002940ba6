/*
 * Splits a shipping cost amount over returns in proportion to each open return's value. It writes
 * the rounded shares into rvwp_versandkosten and marks those returns Geaendert. A return is open
 * when rvwp_status_lieferant is below Ohne, and returns that are not open are left unchanged. The
 * rounding remainder goes to the last open return so the shares add up to the amount. Nothing is
 * changed for a missing or non-positive amount, a null or empty list, or a total open value of
 * zero.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using System;

namespace Implementationen
{
    public class VersandkostenVerteiler : IVersandkostenVerteiler
    {
        /// <summary>
        /// Shares and the remainder are rounded to two decimal places.
        /// </summary>
        private const int _Rundung = 2;
        private decimal _VersandkostenZuVerteilen;
        private decimal _GesamtRetourenwert;
        private List<Rvwp> _OffeneRetouren;

        public void Verteile(IList<Rvwp> retouren, decimal? versandkostenZuVerteilen)
        {
            if (_KannNichtVerteiltWerden(retouren, versandkostenZuVerteilen))
            {
                return;
            }

            _Initialisiere(versandkostenZuVerteilen, retouren);
                        
            _ErmittleGesamtRetourenwerten();

            if (_IstDieGesamtretourenwertGleichNull())
            {
                return;
            }
            
            _VerteileAuf();

            _FuegeRundungsdifferenzZuDerLetztenPositionHinzu(retouren);
        }

        private bool _KannNichtVerteiltWerden(IList<Rvwp> retouren, decimal? versandkostenZuVerteilen)
        {
            // This checks for equality with Ohne only. Returns with a higher status pass here but
            // are filtered out in _Initialisiere, and the zero-total check then stops the run.
            return !versandkostenZuVerteilen.HasValue || versandkostenZuVerteilen <= 0
                || retouren == null || !retouren.Any()
                || retouren.All(r => r.rvwp_status_lieferant == (byte)StatusLieferantEnum.Ohne);
        }

        private void _Initialisiere(decimal? versandkostenZuVerteilen, IEnumerable<Rvwp> retouren)
        {
            _VersandkostenZuVerteilen = versandkostenZuVerteilen ?? 0;
            _OffeneRetouren = retouren.Where(r => r.rvwp_status_lieferant < (byte)StatusLieferantEnum.Ohne).ToList();
        }

        private void _ErmittleGesamtRetourenwerten()
        {
            _GesamtRetourenwert = _OffeneRetouren.Sum(r => _ErmittleRetourenwertFuer(r));
        }

        private decimal _ErmittleRetourenwertFuer(Rvwp rvwp)
        {
            // For example, quantity 2 at ek_netto 10 plus reparatur 5 and both sonstiges at 0
            // gives a value of 25.
            return rvwp.rvwp_menge * rvwp.rvwp_ek_netto + rvwp.rvwp_reparatur + rvwp.rvwp_sonstiges1 + rvwp.rvwp_sonstiges2;
        }

        private bool _IstDieGesamtretourenwertGleichNull()
        {
            // Guards the division in _VerteileUndAktualisiereFuer. This also covers the case where
            // there are no open returns.
            return _GesamtRetourenwert == 0;
        }

        private void _VerteileAuf()
        {
            foreach (var r in _OffeneRetouren)
            {
                _VerteileUndAktualisiereFuer(r);
            }
        }

        private void _VerteileUndAktualisiereFuer(Rvwp rvwp)
        {
            // For example, three open returns each worth 1 and an amount of 10 give 3.333… each,
            // which rounds to 3.33. That adds up to 9.99, leaving 0.01 for the final step.
            var versandkostenProRetoure = (_ErmittleRetourenwertFuer(rvwp) / _GesamtRetourenwert * _VersandkostenZuVerteilen);

            // Math.Round without a mode rounds midpoints to even, so 0.125 becomes 0.12.
            rvwp.rvwp_versandkosten = Math.Round(versandkostenProRetoure, _Rundung);
            rvwp.Status = ElementStatus.Geaendert;
        }
        
        private void _FuegeRundungsdifferenzZuDerLetztenPositionHinzu(IList<Rvwp> rvwpListe)
        {
            // Re-filters the original list in its original order, so Last is the same return that
            // _OffeneRetouren ends with. A null rvwp_versandkosten counts as 0.
            var offeneRetouren = rvwpListe.Where(x => x.rvwp_status_lieferant < (byte)StatusLieferantEnum.Ohne);

            var bisherigeVersandkosten = offeneRetouren.Sum(x => x.rvwp_versandkosten ?? 0);

            var differenz = _VersandkostenZuVerteilen - bisherigeVersandkosten;

            if (_GibtEsKeineRundungsdifferenz(differenz))
            {
                return;
            }

            // This list is non-empty here, because a non-zero total value needs at least one open
            // return.
            var letzteRvwpPosition = offeneRetouren.Last();
            letzteRvwpPosition.rvwp_versandkosten += Math.Round(differenz, _Rundung);
        }

        protected bool _GibtEsKeineRundungsdifferenz(decimal differenz)
        {
            return differenz == 0;
        }
    }
}
