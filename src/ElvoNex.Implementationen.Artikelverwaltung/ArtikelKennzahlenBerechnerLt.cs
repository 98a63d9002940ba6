/*
 * Copies the next delivery date and the next distribution from a Bpar result into an article's key
 * figures, and reports no field-name calculation for any field.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerLt : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerBpar
    {
        public override bool ExistiertBerechnungFuer(string feldname)
        {
            return false;
        }

        public void SetzeWerteIn(Artikeldaten artikel, KennzahlenWerteBpar wert)
        {
            // A null article, key figures or value leaves everything unchanged.
            if (artikel == null || artikel.Kennzahlen == null || wert == null) return;

            artikel.Kennzahlen.Kennzahlen_NaechsterLiefertermin = wert.NaechsterLiefertermin;
            artikel.Kennzahlen.Kennzahlen_NaechsteVerteilung = wert.NaechsteVerteilung;
        }
    }
}
