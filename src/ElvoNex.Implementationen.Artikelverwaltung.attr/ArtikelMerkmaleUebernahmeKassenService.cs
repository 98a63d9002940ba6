/*
 * Copies the cash-service attribute from an overview row onto an article, reading the overview
 * value through its Wert member, and is selected by the lowercase field name it reports.
 */
using GlobaleDefinitionen;


namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{

    public class ArtikelMerkmaleUebernahmeKassenService : ArtikelMerkmaleUebernahmeAttr
    {

        public override string Feldname()
        {
            return "attr_kassen_service";
        }
        
        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_kassen_service = _UebernehmeGeaenderten(artikel.Attribute.attr_kassen_service, masArtikelUebersicht.attr_kassen_service.Wert);
        }
    }
}
