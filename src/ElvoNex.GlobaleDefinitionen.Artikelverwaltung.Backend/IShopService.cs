/*
 * Service interface for Shop objects that adds nothing to IImplementation<Shop>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend
{
    public interface IShopService : IImplementation<Shop>
    {
    }
}
