/*
 * Copies attr_eveinheit from the overview row into artikel.Attribute. The attr base guards against
 * a null Attribute and sets the status afterwards.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeEvEinheit : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_eveinheit";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_eveinheit = _UebernehmeGeaenderten(artikel.Attribute.attr_eveinheit, masArtikelUebersicht.attr_eveinheit);
        }
    }
}
