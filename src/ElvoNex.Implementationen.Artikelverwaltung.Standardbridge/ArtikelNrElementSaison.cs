/*
 * Left-pads parameter.Saison with zeros to AnzahlStellen: 3 with 2 places gives "03". Null gives
 * an empty string, and values longer than AnzahlStellen are not cut.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementSaison : ArtikelNrElement
    {
        public ArtikelNrElementSaison() : base(ArtikelNrBestandteilTyp.Saison)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return _MitNullen(parameter.Saison);
        }
    }
}
