/*
 * Takes agru_ferl from the overview row, rebuilds agru_fedas from the four parts and marks
 * Grunddaten.Status as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeFerl : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_ferl";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_ferl = _UebernehmeGeaenderten(artikel.Grunddaten.agru_ferl, masArtikelUebersicht.agru_ferl);

            // Runs after the assignment, so the rebuilt fedas code already contains the new ferl
            // part.
            _AktualisiereFedas(artikel);
            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
