/*
 * Separator part: returns the constant "+" for every input and ignores the parameters and
 * AnzahlStellen.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementPlus : ArtikelNrElement
    {
        public ArtikelNrElementPlus() : base(ArtikelNrBestandteilTyp.Plus)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return "+";
        }
    }
}
