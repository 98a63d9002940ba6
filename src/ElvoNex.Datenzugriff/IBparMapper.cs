/*
 * Adds a read of the key figure values for one keyAgru/keyAaus pair.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBparMapper : IDatenMapper<Bpar>
    {
        KennzahlenWerteBpar HoleKennzahlenWerte(ServerParameter serverParameter, int keyAgru, short keyAaus);
    }
}
