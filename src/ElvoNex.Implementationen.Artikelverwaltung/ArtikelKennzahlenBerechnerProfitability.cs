/*
 * Computes the article's profitability figure from three evaluations. The gross purchase value is
 * summed from the LagerwertZugangAG and LagerwertZugangBemerkung entries, and the net purchase and
 * net sale values come from LagerwertVerkauf. All three are passed to the injected
 * IKennzahlenBerechner, and the result is stored rounded to two decimals. SetzeWerteIn resets
 * everything to 0 first, which the summing depends on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerProfitability : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBkor
    {

        #region Felder

        private readonly IKennzahlenBerechner _KennzahlenBerechner;
        private decimal _BruttoEkWert;
        private decimal _NettoEkWert;
        private decimal _VkIstNettoWert;
        private Artikeldaten _Artikel;

        #endregion

        public ArtikelKennzahlenBerechnerProfitability(IList<string> feldnamenListe)
            : this(new KennzahlenBerechner())
        {
            _Feldnamen = feldnamenListe;
        }

        public ArtikelKennzahlenBerechnerProfitability(IKennzahlenBerechner kennzahlenBerechner)
        {
            _KennzahlenBerechner = kennzahlenBerechner;
        }

        public void SetzeWerteIn(Artikeldaten artikel, IList<KennzahlenWerteBkor> werte, Dictionary<short, string> optionen)
        {
            _Artikel = artikel;
            _SetzeWerteZurueck();
            _ErmittlWerte(werte);
            _SetzeProfitability();
            
        }

        /// <summary>
        /// Lists all three evaluations that _ErmittlWerte searches for in werte.
        /// </summary>
        public IList<BkorWerte> ErmittleBenoetigteAuswertungen()
        {
            return new List<BkorWerte>{
                    BkorWerte.LagerwertVerkauf,
                    BkorWerte.LagerwertZugangAG,
                    BkorWerte.LagerwertZugangBemerkung};
        }

        private void _SetzeProfitability()
        {
            // Skipped only when all three values are zero, so gross purchase values alone are
            // enough to start the calculation.
            if (_BruttoEkWert == 0 && _NettoEkWert == 0 && _VkIstNettoWert == 0)
                return;

            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _SetzeKennzahl(_KennzahlenBerechner.BerechneProfitability(_BruttoEkWert, _NettoEkWert, _VkIstNettoWert));
        }

        private void _SetzeWerteZurueck()
        {
            // _BruttoEkWert is accumulated with +=, so without this reset a second call on the
            // same instance would add to the previous article's sum.
            _SetzeKennzahl(0);
            _BruttoEkWert = 0;
            _NettoEkWert = 0;
            _VkIstNettoWert = 0;
        }

        private void _ErmittlWerte(IEnumerable<KennzahlenWerteBkor> werte)
        {

            KennzahlenWerteBkor wert;

            // summen werden benoetigt...

            wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.LagerwertZugangAG);
            // Each entry type contributes at most once, through its first match. Example: BtEkWert
            // 100 from LagerwertZugangAG and 50 from LagerwertZugangBemerkung gives 150.
            if (wert != null)
                _BruttoEkWert += wert.BtEkWert;

            wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.LagerwertZugangBemerkung);
            if (wert != null)
                _BruttoEkWert += wert.BtEkWert;

            wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.LagerwertVerkauf);
            // Without a LagerwertVerkauf entry the method returns with the gross sum kept and the
            // net values at 0.
            if (wert == null) return;
            _NettoEkWert = wert.EkNetto;
            _VkIstNettoWert = wert.VkIstNetto;
        }

        /// <summary>
        /// Rounds half to even to two decimals before storing, for example 0.125 becomes 0.12.
        /// </summary>
        private void _SetzeKennzahl(decimal wert)
        {
            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _Artikel.Kennzahlen.Kennzahlen_Profitability = Math.Round(wert, 2);
        }
    }
}
