/*
 * Copies the overview row's aaus_NOS_Aktiv value into artikel.Ausfuehrung.aaus_nos_aktiv, then
 * marks the article as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.aaus
{
    public class ArtikelMerkmaleUebernahmeNosAktiv : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_nos_aktiv";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The incoming value is read through its Wert member, and the stored field receives
            // whatever _UebernehmeGeaenderten returns.
            artikel.Ausfuehrung.aaus_nos_aktiv = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_nos_aktiv, masArtikelUebersicht.aaus_NOS_Aktiv.Wert);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
