/*
 * Sohle part: returns parameter.Sohle exactly as given, with no padding to AnzahlStellen and no
 * replacement of null.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementSohle : ArtikelNrElement
    {
        public ArtikelNrElementSohle() : base(ArtikelNrBestandteilTyp.Sohle)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return parameter.Sohle;
        }
    }
}
