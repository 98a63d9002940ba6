/*
 * Weite part: returns parameter.Weite exactly as given, with no padding to AnzahlStellen and no
 * replacement of null.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementWeite : ArtikelNrElement
    {
        public ArtikelNrElementWeite() : base(ArtikelNrBestandteilTyp.Weite)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return parameter.Weite;
        }
    }
}
