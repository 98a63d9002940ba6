/*
 * Material part: returns parameter.Material exactly as given, with no padding to AnzahlStellen and
 * no replacement of null.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementMaterial : ArtikelNrElement
    {
        public ArtikelNrElementMaterial() : base(ArtikelNrBestandteilTyp.Material)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return parameter.Material;
        }
    }
}
