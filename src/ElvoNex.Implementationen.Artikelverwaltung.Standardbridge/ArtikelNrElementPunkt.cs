/*
 * Separator part: returns the constant "." for every input and ignores the parameters and
 * AnzahlStellen.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementPunkt : ArtikelNrElement
    {
        public ArtikelNrElementPunkt() : base(ArtikelNrBestandteilTyp.Punkt)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return ".";
        }
    }
}
