/*
 * Absatz part: returns parameter.Absatz exactly as given, with no padding to AnzahlStellen and no
 * empty-string fallback for null.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementAbsatz : ArtikelNrElement
    {
        public ArtikelNrElementAbsatz() : base(ArtikelNrBestandteilTyp.Absatz)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return parameter.Absatz;
        }
    }
}
