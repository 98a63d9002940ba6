/*
 * Copies agru_branche from the overview row into artikel.Grunddaten, then marks Grunddaten.Status
 * as changed through the agru base.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeBranche : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_branche";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The incoming value goes through _UebernehmeGeaenderten together with the current
            // one, and its result replaces the field.
            artikel.Grunddaten.agru_branche = _UebernehmeGeaenderten(artikel.Grunddaten.agru_branche, masArtikelUebersicht.agru_branche);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
