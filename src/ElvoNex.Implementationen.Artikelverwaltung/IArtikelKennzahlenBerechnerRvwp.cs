/*
 * Calculator variant that writes a KennzahlenWerteRvwp result, a type from the article mapping
 * namespace, into Artikeldaten.
 */
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelKennzahlenBerechnerRvwp : IArtikelKennzahlenBerechner
    {
        void SetzeWerteIn(Artikeldaten artikel, KennzahlenWerteRvwp wert);
    }
}
