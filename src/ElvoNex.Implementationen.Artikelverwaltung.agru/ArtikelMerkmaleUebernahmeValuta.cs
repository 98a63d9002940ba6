/*
 * Copies agru_valuta from the overview row into artikel.Grunddaten and marks Grunddaten.Status as
 * changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeValuta : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_valuta";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The current and incoming values go through _UebernehmeGeaenderten, and its result is
            // stored back.
            artikel.Grunddaten.agru_valuta = _UebernehmeGeaenderten(artikel.Grunddaten.agru_valuta, masArtikelUebersicht.agru_valuta);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
