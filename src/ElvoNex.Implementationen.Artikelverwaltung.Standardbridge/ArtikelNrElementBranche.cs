/*
 * Branche part with no override, so ErtelleWertFuerArtNr returns the base's string.Empty.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementBranche : ArtikelNrElement
    {
        public ArtikelNrElementBranche() : base(ArtikelNrBestandteilTyp.Branche)
        {
        }
    }
}
