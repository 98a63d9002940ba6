/*
 * Copies the overview row's agru_schaufensterartikel into artikel.Grunddaten, then marks
 * Grunddaten.Status as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeSchaufensterartikel : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_schaufensterartikel";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The incoming value is read through its Wert member, and the result of
            // _UebernehmeGeaenderten is stored.
            artikel.Grunddaten.agru_schaufensterartikel = _UebernehmeGeaenderten(artikel.Grunddaten.agru_schaufensterartikel, masArtikelUebersicht.agru_schaufensterartikel.Wert);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
