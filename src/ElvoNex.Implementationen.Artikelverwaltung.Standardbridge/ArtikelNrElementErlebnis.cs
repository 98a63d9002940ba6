/*
 * Erlebnis part: returns parameter.Erlebnis unchanged; unlike Fedas_Erlebnisbereich, it cuts
 * nothing out of Warengruppen.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ArtikelNrElementErlebnis : ArtikelNrElement
    {
        public ArtikelNrElementErlebnis() : base(ArtikelNrBestandteilTyp.Erlebnis)
        {
        }

        public override string ErtelleWertFuerArtNr(ArtikelNummerErstellerParameter parameter)
        {
            return parameter.Erlebnis;
        }
    }
}
