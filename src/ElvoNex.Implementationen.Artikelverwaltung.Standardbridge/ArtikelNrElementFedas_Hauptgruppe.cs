/*
 * Takes two characters starting at index 3 of Warengruppen: "123456" gives "45". A value shorter
 * than five characters, or null, gives an empty string.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementFedas_Hauptgruppe : ArtikelNrElement
    {
        public ArtikelNrElementFedas_Hauptgruppe() : base(ArtikelNrBestandteilTyp.Fedas_Hauptgruppe)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return _Fedas(parameter, 3, 2);
        }
    }
}
