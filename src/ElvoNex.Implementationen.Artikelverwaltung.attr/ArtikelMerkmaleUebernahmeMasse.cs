/*
 * Copies the dimensions attribute from an overview row onto an article through the inherited
 * change helper, passing the overview value directly rather than through a Wert member.
 */
using GlobaleDefinitionen;


namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeMasse : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_masse";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_masse = _UebernehmeGeaenderten(artikel.Attribute.attr_masse, masArtikelUebersicht.attr_masse);
        }
    }
}
