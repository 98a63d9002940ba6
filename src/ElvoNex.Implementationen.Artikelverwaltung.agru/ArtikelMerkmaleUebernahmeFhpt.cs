/*
 * Takes agru_fhpt from the overview row, rebuilds agru_fedas from all four parts, then marks
 * Grunddaten.Status as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeFhpt : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_fhpt";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_fhpt = _UebernehmeGeaenderten(artikel.Grunddaten.agru_fhpt, masArtikelUebersicht.agru_fhpt);

            // Must follow the assignment above; otherwise agru_fedas would still hold the old fhpt
            // part.
            _AktualisiereFedas(artikel);
            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
