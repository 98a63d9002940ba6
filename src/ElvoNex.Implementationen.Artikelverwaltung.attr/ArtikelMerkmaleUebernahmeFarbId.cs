/*
 * Copies attr_farb_id from the overview row into artikel.Attribute. The attr base guards against a
 * null Attribute and then sets its status.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeFarbId : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_farb_id";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_farb_id = _UebernehmeGeaenderten(artikel.Attribute.attr_farb_id, masArtikelUebersicht.attr_farb_id);
        }
    }
}
