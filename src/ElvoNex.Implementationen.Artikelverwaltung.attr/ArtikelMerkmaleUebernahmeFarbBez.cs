/*
 * Copies attr_farb_bez from the overview row into artikel.Attribute. The attr base guards against
 * a null Attribute and then sets its status.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeFarbBez : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_farb_bez";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_farb_bez = _UebernehmeGeaenderten(artikel.Attribute.attr_farb_bez, masArtikelUebersicht.attr_farb_bez);
        }
    }
}
