/*
 * Copies aaus_weite from the overview row into artikel.Ausfuehrung, then marks the article as
 * changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.aaus
{
    public class ArtikelMerkmaleUebernahmeWeite : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_weite";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The current and incoming values both go to _UebernehmeGeaenderten, and its result is
            // stored back.
            artikel.Ausfuehrung.aaus_weite = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_weite, masArtikelUebersicht.aaus_weite);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
