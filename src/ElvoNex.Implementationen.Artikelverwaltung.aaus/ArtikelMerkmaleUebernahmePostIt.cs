/*
 * Copies aaus_post_it from the overview row into artikel.Ausfuehrung and then marks the article as
 * changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.aaus
{
    public class ArtikelMerkmaleUebernahmePostIt : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_post_it";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // Unlike NosAktiv and OnlineArtikel, the incoming value is passed as is, with no Wert
            // member.
            artikel.Ausfuehrung.aaus_post_it = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_post_it, masArtikelUebersicht.aaus_post_it);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
