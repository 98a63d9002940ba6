/*
 * Copies agru_key_lief_bevorzugt from the overview row into the article's Grunddaten, then sets
 * Grunddaten.Status to changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    /// <summary>
    /// Has no access modifier, so the class is internal to its assembly, unlike most handlers here.
    /// </summary>
    class ArtikelMerkmaleUebernahmeBevorzugterLieferant : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_key_lief_bevorzugt";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_key_lief_bevorzugt = _UebernehmeGeaenderten(artikel.Grunddaten.agru_key_lief_bevorzugt, masArtikelUebersicht.agru_key_lief_bevorzugt);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
