/*
 * Copies the last goods-receipt date and the has-postings flag from an Aaus result into an
 * article's key figures, and reports no field-name calculation for any field.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechnerLw : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerAaus
    {
        public override bool ExistiertBerechnungFuer(string feldname)
        {
            return false;
        }

        public void SetzeWerteIn(Artikeldaten artikel, KennzahlenWerteAaus wert)
        {
            // A null article, key figures or value leaves everything unchanged.
            if (artikel == null || artikel.Kennzahlen == null || wert == null) return;

            artikel.Kennzahlen.Kennzahlen_LetzterWareneingang = wert.LetzterWareneingang;
            artikel.Kennzahlen.ArtikelHatBuchungen = wert.ArtikelHatBuchungen;
        }
    }
}
