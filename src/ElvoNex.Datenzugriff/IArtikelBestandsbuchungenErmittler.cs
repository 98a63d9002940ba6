/*
 * Checks for stock bookings of one keyAgru/keyAaus pair; its IDbZugriff comes in through
 * Initialisiere.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArtikelBestandsbuchungenErmittler
    {
        void Initialisiere(IDbZugriff dbZugriff);

        bool GibtEsBestandbuchungenFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus);
    }
}
