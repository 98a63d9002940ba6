/*
 * Copies attr_export_schuhe24, read through its Wert member, into artikel.Attribute. The null
 * check and status come from the attr base.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeExportS24 : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            // The key matches the property name rather than the class name suffix.
            return "attr_export_schuhe24";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_export_schuhe24 = _UebernehmeGeaenderten(artikel.Attribute.attr_export_schuhe24, masArtikelUebersicht.attr_export_schuhe24.Wert);
        }
    }
}
