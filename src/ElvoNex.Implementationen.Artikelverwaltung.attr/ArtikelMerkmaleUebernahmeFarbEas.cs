/*
 * Copies attr_farb_eas from the overview row into artikel.Attribute. The attr base guards against
 * a null Attribute and then sets its status.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeFarbEas : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_farb_eas";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_farb_eas = _UebernehmeGeaenderten(artikel.Attribute.attr_farb_eas, masArtikelUebersicht.attr_farb_eas);
        }
    }
}
