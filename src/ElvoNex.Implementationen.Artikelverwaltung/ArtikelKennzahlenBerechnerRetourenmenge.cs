/*
 * Copies the return quantity from a single Rvwp value into the article figures, doing nothing when
 * the article, its Kennzahlen or the value is null.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerRetourenmenge : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerRvwp
    {
        /// <summary>
        /// Returns false for any field name; the quantity is set only through SetzeWerteIn.
        /// </summary>
        public override bool ExistiertBerechnungFuer(string feldname)
        {
            return false;
        }

        public void SetzeWerteIn(Artikeldaten artikel, KennzahlenWerteRvwp wert)
        {
            if (artikel != null && artikel.Kennzahlen != null && wert != null)
            {
                artikel.Kennzahlen.Kennzahlen_Retourenmenge = wert.Retourenmenge;
            }
        }
    }
}
