/*
 * Jahreskennzeichen part with no override: ErtelleWertFuerArtNr falls back to the base and returns
 * string.Empty.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementJahreskennzeichen : ArtikelNrElement
    {
        public ArtikelNrElementJahreskennzeichen() : base(ArtikelNrBestandteilTyp.Jahreskennzeichen)
        {
        }
    }
}
