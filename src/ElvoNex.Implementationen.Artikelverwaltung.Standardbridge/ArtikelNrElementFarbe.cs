/*
 * Farbe part: returns parameter.Farbe exactly as given, with no padding to AnzahlStellen and no
 * replacement of null.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementFarbe : ArtikelNrElement
    {
        public ArtikelNrElementFarbe() : base(ArtikelNrBestandteilTyp.Farbe)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return parameter.Farbe;
        }
    }
}
