/*
 * Copies agru_gg from the overview row into artikel.Grunddaten and marks Grunddaten.Status as
 * changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeGroessengang : ArtikelMerkmaleUebernahmeAgru
    {
        /// <summary>
        /// The key differs from the class name and matches the written property, agru_gg.
        /// </summary>
        public override string Feldname()
        {
            return "agru_gg";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_gg = _UebernehmeGeaenderten(artikel.Grunddaten.agru_gg, masArtikelUebersicht.agru_gg);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
