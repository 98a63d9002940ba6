/*
 * Calculator variant that writes a KennzahlenWerteBpar result into the given Artikeldaten.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelKennzahlenBerechnerBpar : IArtikelKennzahlenBerechner
    {
        void SetzeWerteIn(Artikeldaten artikel, KennzahlenWerteBpar wert);
    }
}
