/*
 * Takes the single character at index 5 of Warengruppen: "123456" gives "6". A value shorter than
 * six characters, or null, gives an empty string.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementFedas_Untergruppe : ArtikelNrElement
    {
        public ArtikelNrElementFedas_Untergruppe() : base(ArtikelNrBestandteilTyp.Fedas_Untergruppe)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return _Fedas(parameter, 5, 1);
        }
    }
}
