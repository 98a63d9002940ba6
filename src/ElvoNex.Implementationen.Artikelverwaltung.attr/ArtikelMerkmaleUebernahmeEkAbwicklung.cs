/*
 * Copies attr_ek_abwicklung from the overview row into artikel.Attribute. The null check and
 * status come from the attr base.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    /// <summary>
    /// Has no access modifier, so the class is internal to its assembly.
    /// </summary>
    class ArtikelMerkmaleUebernahmeEkAbwicklung : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_ek_abwicklung";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_ek_abwicklung = _UebernehmeGeaenderten(artikel.Attribute.attr_ek_abwicklung, masArtikelUebersicht.attr_ek_abwicklung);
        }
    }
}
