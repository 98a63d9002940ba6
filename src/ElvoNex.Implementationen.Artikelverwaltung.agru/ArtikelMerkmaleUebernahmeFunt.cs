/*
 * Takes agru_funt from the overview row, rebuilds agru_fedas from the four parts and marks
 * Grunddaten.Status as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeFunt : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_funt";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_funt = _UebernehmeGeaenderten(artikel.Grunddaten.agru_funt, masArtikelUebersicht.agru_funt);

            // Called after funt is stored, so the last part of the rebuilt fedas code reflects the
            // new value.
            _AktualisiereFedas(artikel);
            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
