/*
 * Returns the whole Warengruppen string unchanged. Unlike the Fedas parts, it has no null
 * fallback, so a null value is passed through.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementWarengruppen : ArtikelNrElement
    {
        public ArtikelNrElementWarengruppen() : base(ArtikelNrBestandteilTyp.Warengruppe)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return parameter.Warengruppen;
        }
    }
}
