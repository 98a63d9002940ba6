/*
 * Takes agru_fkat from the overview row, rebuilds agru_fedas from the four parts and marks
 * Grunddaten.Status as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeFkat : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_fkat";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_fkat = _UebernehmeGeaenderten(artikel.Grunddaten.agru_fkat, masArtikelUebersicht.agru_fkat);

            // Called after fkat is stored, so the leading character of the rebuilt fedas code is
            // the new value.
            _AktualisiereFedas(artikel);
            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
