/*
 * Takes two characters starting at index 1 of Warengruppen: "123456" gives "23". A value shorter
 * than three characters, or null, gives an empty string.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementFedas_Erlebnisbereich : ArtikelNrElement
    {
        public ArtikelNrElementFedas_Erlebnisbereich() : base(ArtikelNrBestandteilTyp.Fedas_Erlebnisbereich)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return _Fedas(parameter, 1, 2);
        }
    }
}
