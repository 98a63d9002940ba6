/*
 * Answers whether any bookings exist for one keyAgru/keyAaus pair; keyAaus is a short here.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArtikelBebuchtErmittler
    {
        bool GibtEsBuchungenFuer(ServerParameter serverParameter, int keyAgru, short keyAaus);
    }
}
