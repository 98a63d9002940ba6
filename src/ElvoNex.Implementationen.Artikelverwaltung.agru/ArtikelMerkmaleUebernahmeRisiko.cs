/*
 * Copies agru_risiko from the overview row into artikel.Grunddaten, then marks Grunddaten.Status
 * as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeRisiko : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_risiko";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The incoming value is passed as is, with no Wert member, and the result replaces the
            // field.
            artikel.Grunddaten.agru_risiko = _UebernehmeGeaenderten(artikel.Grunddaten.agru_risiko, masArtikelUebersicht.agru_risiko);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
