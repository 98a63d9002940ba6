/*
 * Copies aaus_sohle from the overview row into artikel.Ausfuehrung, then marks the article as
 * changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.aaus
{
    public class ArtikelMerkmaleUebernahmeSohle : ArtikelMerkmaleUebernahmeAaus
    {
        /// <summary>
        /// Returns the same name as the Ausfuehrung property that this handler writes.
        /// </summary>
        public override string Feldname()
        {
            return "aaus_sohle";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_sohle = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_sohle, masArtikelUebersicht.aaus_sohle);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
