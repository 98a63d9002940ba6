/*
 * Separator part: returns the constant "_" for every input and ignores the parameters and
 * AnzahlStellen.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementUnterstrich : ArtikelNrElement
    {
        public ArtikelNrElementUnterstrich() : base(ArtikelNrBestandteilTyp.Unterstrich)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return "_";
        }
    }
}
