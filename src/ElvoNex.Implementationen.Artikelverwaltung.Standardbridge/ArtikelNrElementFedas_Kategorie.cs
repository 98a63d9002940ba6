/*
 * Takes the first character of Warengruppen: "123456" gives "1". A null or empty Warengruppen
 * gives an empty string instead of throwing.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementFedas_Kategorie : ArtikelNrElement
    {
        public ArtikelNrElementFedas_Kategorie() : base(ArtikelNrBestandteilTyp.Fedas_Kategorie)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return _Fedas(parameter, 0, 1);
        }
    }
}
