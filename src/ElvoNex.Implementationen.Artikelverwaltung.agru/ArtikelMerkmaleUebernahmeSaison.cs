/*
 * Takes both agru_jzkz and agru_key_saison from the overview row into artikel.Grunddaten, then
 * marks Grunddaten.Status as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeSaison : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_key_saison";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The key is agru_key_saison, but agru_jzkz is copied as well, so both fields change
            // together in one call.
            artikel.Grunddaten.agru_jzkz = _UebernehmeGeaenderten(artikel.Grunddaten.agru_jzkz, masArtikelUebersicht.agru_jzkz);
            artikel.Grunddaten.agru_key_saison = _UebernehmeGeaenderten(artikel.Grunddaten.agru_key_saison, masArtikelUebersicht.agru_key_saison);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
