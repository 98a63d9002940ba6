/*
 * Form part: returns parameter.Form exactly as given, with no padding to AnzahlStellen and no
 * replacement of null.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementForm : ArtikelNrElement
    {
        public ArtikelNrElementForm() : base(ArtikelNrBestandteilTyp.Form)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return parameter.Form;
        }
    }
}
