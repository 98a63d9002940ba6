/*
 * Copies agru_trademark from the overview row into artikel.Grunddaten and marks Grunddaten.Status
 * as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeTrademark : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_trademark";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The current and incoming values go through _UebernehmeGeaenderten, and its return
            // value replaces the field.
            artikel.Grunddaten.agru_trademark = _UebernehmeGeaenderten(artikel.Grunddaten.agru_trademark, masArtikelUebersicht.agru_trademark);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
