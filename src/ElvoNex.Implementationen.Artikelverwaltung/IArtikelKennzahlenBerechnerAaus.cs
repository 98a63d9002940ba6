/*
 * Calculator variant that writes a KennzahlenWerteAaus result into the given Artikeldaten.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelKennzahlenBerechnerAaus : IArtikelKennzahlenBerechner
    {
        void SetzeWerteIn(Artikeldaten artikel, KennzahlenWerteAaus wert);
    }
}
