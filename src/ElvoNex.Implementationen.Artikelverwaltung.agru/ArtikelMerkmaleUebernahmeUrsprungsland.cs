/*
 * Copies agru_ursprungsland from the overview row into artikel.Grunddaten, then marks
 * Grunddaten.Status as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeUrsprungsland : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_ursprungsland";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The incoming value is passed without a Wert member, and the result of
            // _UebernehmeGeaenderten replaces the field.
            artikel.Grunddaten.agru_ursprungsland = _UebernehmeGeaenderten(artikel.Grunddaten.agru_ursprungsland, masArtikelUebersicht.agru_ursprungsland);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
