/*
 * Left-pads parameter.Laufenden_Nr with zeros to AnzahlStellen: 42 with 5 places gives "00042".
 * 123456 is not shortened, and null gives an empty string.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementLaufenden_Nr : ArtikelNrElement
    {
        public ArtikelNrElementLaufenden_Nr() : base(ArtikelNrBestandteilTyp.Laufende_Nr)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return _MitNullen(parameter.Laufenden_Nr);
        }
    }
}
