/*
 * Creates articles for one Brik and returns an Ergebnis.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAutoBridgeArtikelAnlageImplementation
    {
        Ergebnis LegeArtikelAn(ServerParameter serverParameter, Brik brik);
    }
}
