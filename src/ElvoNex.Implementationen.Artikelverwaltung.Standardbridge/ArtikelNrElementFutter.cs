/*
 * Futter part: returns parameter.Futter exactly as given, with no padding to AnzahlStellen and no
 * replacement of null.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementFutter : ArtikelNrElement
    {
        public ArtikelNrElementFutter() : base(ArtikelNrBestandteilTyp.Futter)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return parameter.Futter;
        }
    }
}
