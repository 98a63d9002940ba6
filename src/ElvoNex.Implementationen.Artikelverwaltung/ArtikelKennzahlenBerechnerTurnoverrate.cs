/*
 * Computes the turnover-rate figure Kennzahlen_Tor of one article. After clearing the stored
 * figure and both sums, it adds the gross purchase values of the first Lager record and the first
 * Bestellt record. It then takes the net purchase value of the first Dispo record and hands both
 * values to the injected calculator, rounding the result to two decimals.
 * ErmittleBenoetigteAuswertungen lists exactly these three evaluation kinds.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerTurnoverrate : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBkor
    {
        private readonly IKennzahlenBerechner _KennzahlenBerechner;

        private decimal _BruttoEkWert;
        private decimal _NettoEkWert;
        private Artikeldaten _Artikel;

        public ArtikelKennzahlenBerechnerTurnoverrate(IList<string> feldnamenListe) : this(new KennzahlenBerechner())
        {
            _Feldnamen = feldnamenListe;
        }

        public ArtikelKennzahlenBerechnerTurnoverrate(IKennzahlenBerechner kennzahlenBerechner)
        {
            _KennzahlenBerechner = kennzahlenBerechner;
        }

        public void SetzeWerteIn(Artikeldaten artikel, IList<KennzahlenWerteBkor> werte, Dictionary<short, string> optionen)
        {
            _Artikel = artikel;
            // _ErmittlWerte adds to _BruttoEkWert with +=, so without this reset the sums would
            // grow across articles.
            _SetzeWerteZurueck();
            _ErmittlWerte(werte);
            _SetzeTor();
        }

        public IList<BkorWerte> ErmittleBenoetigteAuswertungen()
        {
            return new List<BkorWerte>
            {
                BkorWerte.Dispo,
                BkorWerte.Lager,
                BkorWerte.Bestellt
            };
        }

        private void _SetzeTor()
        {
            // If both values are 0, the calculator is skipped and the figure keeps the 0 from the
            // reset.
            if (_BruttoEkWert == 0 && _NettoEkWert == 0)
                return;

            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _SetzeKennzahl(_KennzahlenBerechner.BerechneTurnoverrate(_BruttoEkWert, _NettoEkWert));
        }

        private void _SetzeWerteZurueck()
        {
            _SetzeKennzahl(0);
            _BruttoEkWert = 0;
            _NettoEkWert = 0;
        }

        /// <summary>
        /// Only the first record of each Bestandsart is used, and duplicates are ignored. Example:
        /// Lager BtEkWert 300 and Bestellt BtEkWert 200 give _BruttoEkWert 500. Without a Dispo
        /// record, _NettoEkWert stays 0, but the calculation still runs because the gross sum is
        /// not 0.
        /// </summary>
        private void _ErmittlWerte(IEnumerable<KennzahlenWerteBkor> werte)
        {
            KennzahlenWerteBkor wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.Lager);
            if (wert != null)
                _BruttoEkWert += wert.BtEkWert;

            wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.Bestellt);
            if (wert != null)
                _BruttoEkWert += wert.BtEkWert;

            wert = werte.FirstOrDefault(x => x.Bestandsart == BkorWerte.Dispo);
            if (wert == null)
                return;

            _NettoEkWert = wert.EkNetto;
        }

        /// <summary>
        /// Writes the figure rounded to two decimals, with midpoints going to even. Nothing is
        /// written when the article or its Kennzahlen is null.
        /// </summary>
        private void _SetzeKennzahl(decimal wert)
        {
            if (_Artikel != null && _Artikel.Kennzahlen != null)
                _Artikel.Kennzahlen.Kennzahlen_Tor = decimal.Round(wert, 2);
        }
    }
}
