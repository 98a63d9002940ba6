/*
 * Copies agru_erlebnis from the overview row into artikel.Grunddaten, then marks Grunddaten.Status
 * as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeErlebnis : ArtikelMerkmaleUebernahmeAgru
    {
        /// <summary>
        /// Returns the name of the Grunddaten property that this handler writes.
        /// </summary>
        public override string Feldname()
        {
            return "agru_erlebnis";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_erlebnis = _UebernehmeGeaenderten(artikel.Grunddaten.agru_erlebnis, masArtikelUebersicht.agru_erlebnis);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
