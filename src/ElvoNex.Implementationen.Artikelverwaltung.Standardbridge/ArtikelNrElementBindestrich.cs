/*
 * Separator part: returns the constant "-" for every input and ignores the parameters, StartPos
 * and AnzahlStellen.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementBindestrich : ArtikelNrElement
    {
        public ArtikelNrElementBindestrich() : base(ArtikelNrBestandteilTyp.Bindestrich)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return "-";
        }
    }
}
