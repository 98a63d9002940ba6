/*
 * Computes the return-rate figure of one article from booking records. SetzeWerteIn first stores
 * the article. It then clears the stored figure and both quantities, scans the records for a sales
 * and a return quantity, and lets the injected IKennzahlenBerechner compute the rate, which is
 * rounded to two decimals into Kennzahlen_Retourenquote. Both quantities are fields that are reset
 * on every call, so values from one article never carry over to the next.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerRetourenquote : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBkor
    {
        private readonly IKennzahlenBerechner _KennzahlenBerechner;

        private Artikeldaten _Artikel;
        private decimal _VerkaufsMenge;
        private decimal _RetourenMenge;

        /// <summary>
        /// Uses a new KennzahlenBerechner and keeps the field names in the inherited _Feldnamen.
        /// </summary>
        public ArtikelKennzahlenBerechnerRetourenquote(IList<string> feldnamenListe) : this(new KennzahlenBerechner())
        {
            _Feldnamen = feldnamenListe;
        }

        public ArtikelKennzahlenBerechnerRetourenquote(IKennzahlenBerechner kennzahlenBerechner)
        {
            _KennzahlenBerechner = kennzahlenBerechner;
        }

        public void SetzeWerteIn(Artikeldaten artikel, IList<KennzahlenWerteBkor> werte, Dictionary<short, string> optionen)
        {
            _Artikel = artikel;
            // The reset must come before the records are read. Without it, an article with no
            // matching record would keep the previous article's figure.
            _SetzeWerteZurueck();
            _ErmittlWerte(werte);
            _SetzeRetourenquote();
        }

        public IList<BkorWerte> ErmittleBenoetigteAuswertungen()
        {
            return new List<BkorWerte>
            {
                BkorWerte.Retourenquote
            };
        }

        private void _SetzeRetourenquote()
        {
            // When both quantities are 0, the calculator is not called and the figure keeps the 0
            // written by the reset.
            if (_VerkaufsMenge == 0 && _RetourenMenge == 0)
                return;

            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _SetzeKennzahl(_KennzahlenBerechner.BerechneRetourenquote(_VerkaufsMenge, _RetourenMenge));
        }

        private void _SetzeWerteZurueck()
        {
            _SetzeKennzahl(0);
            _VerkaufsMenge = 0;
            _RetourenMenge = 0;
        }

        private void _ErmittlWerte(IEnumerable<KennzahlenWerteBkor> werte)
        {
            foreach (KennzahlenWerteBkor kennzahlenWerteBkor in werte)
            {
                // Null entries and records of any other Bestandsart are skipped.
                if (kennzahlenWerteBkor == null || kennzahlenWerteBkor.Bestandsart != BkorWerte.Retourenquote)
                    continue;

                // Buchart 9 gives the sales quantity with its sign flipped, so -120 becomes 120.
                // Buchart 16 gives the return quantity unchanged. Other Bucharten are ignored, and
                // a later record of the same Buchart overwrites an earlier one.
                switch (kennzahlenWerteBkor.Buchart)
                {
                    case 9:
                        _VerkaufsMenge = kennzahlenWerteBkor.VerkaufBzwRetourenMenge * -1;
                        break;
                    case 16:
                        _RetourenMenge = kennzahlenWerteBkor.VerkaufBzwRetourenMenge;
                        break;
                }
            }
        }

        /// <summary>
        /// decimal.Round rounds midpoints to even, so 12.345 becomes 12.34 and 12.355 becomes
        /// 12.36. Nothing is written when the article or its Kennzahlen is null.
        /// </summary>
        private void _SetzeKennzahl(decimal wert)
        {
            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _Artikel.Kennzahlen.Kennzahlen_Retourenquote = decimal.Round(wert, 2);
        }
    }
}
