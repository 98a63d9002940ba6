/*
 * Copies the overview row's attr_ohne_bestand, read through its Wert member, into
 * artikel.Attribute. The attr base skips this when Attribute is null and sets Attribute.Status
 * afterwards.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    public class ArtikelMerkmaleUebernahmeArtikelOhneBestand : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_ohne_bestand";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_ohne_bestand = _UebernehmeGeaenderten(artikel.Attribute.attr_ohne_bestand, masArtikelUebersicht.attr_ohne_bestand.Wert);
        }
    }
}
