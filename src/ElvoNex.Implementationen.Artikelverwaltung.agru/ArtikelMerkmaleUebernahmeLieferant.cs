/*
 * Copies agru_key_lief from the overview row into artikel.Grunddaten, then marks Grunddaten.Status
 * as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeLieferant : ArtikelMerkmaleUebernahmeAgru
    {
        /// <summary>
        /// This key is distinct from agru_key_lief_bevorzugt, which
        /// ArtikelMerkmaleUebernahmeBevorzugterLieferant writes.
        /// </summary>
        public override string Feldname()
        {
            return "agru_key_lief";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_key_lief = _UebernehmeGeaenderten(artikel.Grunddaten.agru_key_lief, masArtikelUebersicht.agru_key_lief);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
