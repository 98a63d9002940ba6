/*
 * Computes the article's profit value from the LagerwertBilanzierung evaluation. SetzeWerteIn
 * resets the figure and both fields to 0, then reads VkIstNetto and EkNetto from the first
 * matching entry. It passes these to the injected IKennzahlenBerechner and stores the result
 * rounded to two decimals. Unlike the profit calculator, no option is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerProfitValue : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBkor
    {
 
        #region Felder

        private readonly IKennzahlenBerechner _KennzahlenBerechner;
        private decimal _VkIstNetto;
        private decimal _NettoEkWert;
        private Artikeldaten _Artikel;

        #endregion

        public ArtikelKennzahlenBerechnerProfitValue(IList<string> feldnamenListe)
            : this(new KennzahlenBerechner())
        {
            _Feldnamen = feldnamenListe;
        }

        public ArtikelKennzahlenBerechnerProfitValue(IKennzahlenBerechner kennzahlenBerechner)
        {
            _KennzahlenBerechner = kennzahlenBerechner;
        }

        public void SetzeWerteIn(Artikeldaten artikel, IList<KennzahlenWerteBkor> werte, Dictionary<short, string> optionen)
        {
            _Artikel = artikel;
            // Resetting first keeps an article without matching data at 0 rather than at a value
            // from an earlier call on this instance.
            _SetzeWerteZurueck();
            _ErmittlWerte(werte);
            _SetzeProfitValue();
        }

        public IList<BkorWerte> ErmittleBenoetigteAuswertungen()
        {
            return new List<BkorWerte> { BkorWerte.LagerwertBilanzierung };
        }

        private void _SetzeProfitValue()
        {
            // When both inputs are zero no calculation runs, and the figure keeps the 0 written by
            // the reset.
            if (_VkIstNetto == 0 && _NettoEkWert == 0)
                return;

            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _SetzeKennzahl(_KennzahlenBerechner.BerechneProfitValue(_VkIstNetto, _NettoEkWert));
        }

        private void _SetzeWerteZurueck()
        {
            _SetzeKennzahl(0);
            _VkIstNetto = 0;
            _NettoEkWert = 0;
        }

        private void _ErmittlWerte(IEnumerable<KennzahlenWerteBkor> werte)
        {
            KennzahlenWerteBkor wert;

            // Only the first LagerwertBilanzierung entry is read; a null werte list makes
            // FirstOrDefault throw ArgumentNullException.
            wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.LagerwertBilanzierung);
            if (wert == null) return;
            _VkIstNetto = wert.VkIstNetto;
            _NettoEkWert = wert.EkNetto;

        }
        
        /// <summary>
        /// Rounds half to even to two decimals, so 7.125 becomes 7.12 and 7.135 becomes 7.14.
        /// </summary>
        private void _SetzeKennzahl(decimal wert)
        {
            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _Artikel.Kennzahlen.Kennzahlen_ProfitValue = Math.Round(wert, 2);
        }
    }
}
