/*
 * One article-number part with its Artikeleigenschaft, start index and length; Setze receives an
 * ArtikelnummerInformation, and Ermittle returns the part's text for an Artikel inside an
 * Ergebnis.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelnummerBestandteil
    {
        Artikeleigenschaft Artikeleigenschaft { get; set; }

        int Startindex { get; set; }

        int Laenge { get; set; }

        void Setze(ServerParameter parameter, ArtikelnummerInformation artikelnummerInformation);

        Ergebnis<string> Ermittle(ServerParameter parameter, Artikel artikel);
    }
}
