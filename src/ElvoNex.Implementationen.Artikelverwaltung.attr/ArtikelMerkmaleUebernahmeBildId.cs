/*
 * Copies attr_bild_id from the overview row into artikel.Attribute. The attr base supplies the
 * null check and the status update.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeBildId : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            // Returns the name of the Attribute property written below.
            return "attr_bild_id";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_bild_id = _UebernehmeGeaenderten(artikel.Attribute.attr_bild_id, masArtikelUebersicht.attr_bild_id);
        }
    }
}
