/*
 * Takes the combined fedas code from the overview row. When the code has at least six characters,
 * it also splits it into the parts fkat, ferl, fhpt and funt.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeFedas : ArtikelMerkmaleUebernahmeAgru
    {
        public override string Feldname()
        {
            return "agru_fedas";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_fedas = _UebernehmeGeaenderten(artikel.Grunddaten.agru_fedas, masArtikelUebersicht.agru_fedas);

            // This runs before the length check, so a short or empty code still sets
            // Grunddaten.Status.
            _SetzeStatusAufVeraendert(artikel);

            // A null, empty or too-short code stops here and the parts keep their old values;
            // Substring(5, 1) would otherwise throw.
            if (string.IsNullOrEmpty(masArtikelUebersicht.agru_fedas) || masArtikelUebersicht.agru_fedas.Length < 6)
            {
                return;
            }

            // Splits by position: "123456" gives fkat "1", ferl "23", fhpt "45" and funt "6".
            // Characters after the sixth are ignored.
            artikel.Grunddaten.agru_fkat = _UebernehmeGeaenderten(artikel.Grunddaten.agru_fkat, masArtikelUebersicht.agru_fedas.Substring(0, 1));
            artikel.Grunddaten.agru_ferl = _UebernehmeGeaenderten(artikel.Grunddaten.agru_ferl, masArtikelUebersicht.agru_fedas.Substring(1, 2));
            artikel.Grunddaten.agru_fhpt = _UebernehmeGeaenderten(artikel.Grunddaten.agru_fhpt, masArtikelUebersicht.agru_fedas.Substring(3, 2));
            artikel.Grunddaten.agru_funt = _UebernehmeGeaenderten(artikel.Grunddaten.agru_funt, masArtikelUebersicht.agru_fedas.Substring(5, 1));
        }
    }
}
