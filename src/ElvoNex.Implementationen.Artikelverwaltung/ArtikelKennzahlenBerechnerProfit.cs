/*
 * Computes the article's profit figure from the LagerwertBilanzierung evaluation and the Rohgewinn
 * option. SetzeWerteIn resets the figure to 0 and clears all fields, then reads the option. Next
 * it takes VkIstNetto, VkIstBrutto and EkNetto from the first matching entry and passes them with
 * the flag to the injected IKennzahlenBerechner. The result is rounded to two decimals before it
 * is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerProfit : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBkor
    {

        #region Felder

        private readonly IKennzahlenBerechner _KennzahlenBerechner;
        private decimal _VkIstNetto;
        private decimal _VkIstBrutto;
        private decimal _NettoEkWert;
        private bool _RohgewinnInProzentVomVkNetto;
        private Artikeldaten _Artikel;

        #endregion

        public ArtikelKennzahlenBerechnerProfit(IList<string> feldnamenListe)
            : this(new KennzahlenBerechner())
        {
            _Feldnamen = feldnamenListe;
        }

        public ArtikelKennzahlenBerechnerProfit(IKennzahlenBerechner kennzahlenBerechner)
        {
            _KennzahlenBerechner = kennzahlenBerechner;
            // Declares the option the caller must supply in the optionen dictionary passed to
            // SetzeWerteIn.
            BenoetigteOptionen = new List<short> { (short)EnumOptionen.Rohgewinn };
        }

         public IList<BkorWerte> ErmittleBenoetigteAuswertungen()
        {
            return new List<BkorWerte>{BkorWerte.LagerwertBilanzierung};
        }

        public void SetzeWerteIn(Artikeldaten artikel, IList<KennzahlenWerteBkor> werte, Dictionary<short, string> optionen)
        {
            _Artikel = artikel;
            // The reset must run before _SetzeOptionen, because it clears the flag that the option
            // sets.
            _SetzeWerteZurueck();
            _SetzeOptionen(optionen);
            _ErmittlWerte(werte);
            _SetzeProfit();
            
        }

        private void _SetzeOptionen(Dictionary<short, string> optionen)
        {
            if (optionen == null)
                return;

            if (!optionen.ContainsKey((short)EnumOptionen.Rohgewinn))
                return;

            // Only the exact string "0" turns the flag off, and any other string turns it on. With
            // no dictionary or no key the flag keeps its reset value of false.
            _RohgewinnInProzentVomVkNetto = optionen[(short)EnumOptionen.Rohgewinn] != "0";
        }

        private void _SetzeProfit()
        {
            // With all three values zero no calculation runs, and the figure keeps the 0 written
            // by the reset.
            if (_VkIstNetto == 0 && _VkIstBrutto == 0 && _NettoEkWert == 0)
                return;

            if (_Artikel != null && _Artikel.Kennzahlen != null)
                 _SetzeKennzahl(_KennzahlenBerechner.BerechneProfit(_VkIstNetto, _VkIstBrutto, _NettoEkWert, _RohgewinnInProzentVomVkNetto));
        }

        private void _ErmittlWerte(IEnumerable<KennzahlenWerteBkor> werte)
        {
            KennzahlenWerteBkor wert;

            // Only the first LagerwertBilanzierung entry is read; without one the fields stay 0
            // and _SetzeProfit skips the calculation.
            wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.LagerwertBilanzierung);
            if (wert == null) return;
            _VkIstNetto = wert.VkIstNetto;
            _VkIstBrutto = wert.VkIstBrutto;
            _NettoEkWert = wert.EkNetto;

        }

        private void _SetzeWerteZurueck()
        {
            _SetzeKennzahl(0);
            _VkIstNetto = 0;
            _VkIstBrutto = 0;
            _NettoEkWert = 0;
            _RohgewinnInProzentVomVkNetto = false;
        }

        /// <summary>
        /// Math.Round without a mode rounds half to even: 12.345 becomes 12.34 and 12.355 becomes
        /// 12.36.
        /// </summary>
        private void _SetzeKennzahl(decimal wert)
        {
            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _Artikel.Kennzahlen.Kennzahlen_Profit = Math.Round(wert, 2);
        }
    }
}
