/*
 * Copies agru_memo from the overview row into artikel.Grunddaten and marks Grunddaten.Status as
 * changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeMemo : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_memo";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The stored memo is whatever _UebernehmeGeaenderten returns for the current and
            // incoming values.
            artikel.Grunddaten.agru_memo = _UebernehmeGeaenderten(artikel.Grunddaten.agru_memo, masArtikelUebersicht.agru_memo);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
