/*
 * Declares a yes-or-no check whether bookings exist for a given keyAgru and keyAaus.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelBebuchtImplementation
    {
        bool GibtEsBuchungenFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus);
    }
}
