/*
 * Writes an article number into an Artikel, using startIndex and laenge as position and length,
 * and returns the Artikel.
 */
using ElvoNex.Datenzugriff;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IArtikelnummerSetzer
    {
        Artikel SetzeArtikelnummerIn(ServerParameter serverParameter, Artikel artikel, int startIndex, int laenge);
        void InitialisiereImplementation(IDbZugriff dbZugriff);
    }
}
