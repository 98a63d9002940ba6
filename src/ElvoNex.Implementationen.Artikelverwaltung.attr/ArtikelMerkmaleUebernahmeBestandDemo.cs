/*
 * Copies attr_bestand_demo from the overview row into artikel.Attribute. The null check and the
 * status update come from the attr base.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeBestandDemo : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_bestand_demo";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            // The value is passed as is, with no Wert member.
            artikel.Attribute.attr_bestand_demo = _UebernehmeGeaenderten(artikel.Attribute.attr_bestand_demo, masArtikelUebersicht.attr_bestand_demo);
        }
    }
}
