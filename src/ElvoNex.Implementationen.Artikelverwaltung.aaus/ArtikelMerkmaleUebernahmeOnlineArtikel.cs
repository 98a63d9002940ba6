/*
 * Copies the overview row's aaus_onlineartikel value into the article's Ausfuehrung, then marks
 * the article as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.aaus
{
    public class ArtikelMerkmaleUebernahmeOnlineArtikel : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_onlineartikel";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // Wert unwraps the incoming value, and the result of _UebernehmeGeaenderten replaces
            // the stored value.
            artikel.Ausfuehrung.aaus_onlineartikel = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_onlineartikel, masArtikelUebersicht.aaus_onlineartikel.Wert);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
