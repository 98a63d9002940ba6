/*
 * Copies the overview row's agru_edi_artikel into artikel.Grunddaten and marks Grunddaten.Status
 * as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeEdiartikel : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_edi_artikel";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The incoming value is read through its Wert member before it goes through
            // _UebernehmeGeaenderten.
            artikel.Grunddaten.agru_edi_artikel = _UebernehmeGeaenderten(artikel.Grunddaten.agru_edi_artikel, masArtikelUebersicht.agru_edi_artikel.Wert);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
