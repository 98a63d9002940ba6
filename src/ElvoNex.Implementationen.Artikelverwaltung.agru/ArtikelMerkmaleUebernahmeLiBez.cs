/*
 * Writes the overview row's agru_libez into three Grunddaten fields, then marks Grunddaten.Status
 * as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeLiBez : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_libez";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // One source feeds three targets: agru_libez, agru_bez and agru_limod each get the
            // same incoming value, and each goes through _UebernehmeGeaenderten with its own
            // current value.
            artikel.Grunddaten.agru_libez = _UebernehmeGeaenderten(artikel.Grunddaten.agru_libez, masArtikelUebersicht.agru_libez);
            artikel.Grunddaten.agru_bez = _UebernehmeGeaenderten(artikel.Grunddaten.agru_bez, masArtikelUebersicht.agru_libez);
            artikel.Grunddaten.agru_limod = _UebernehmeGeaenderten(artikel.Grunddaten.agru_limod, masArtikelUebersicht.agru_libez);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
