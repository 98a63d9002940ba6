/*
 * Service for Shop records through ShopMapper; the second constructor takes mapper and session
 * factory from outside.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ShopImplementation : ImplementationenBasis<Shop, ShopMapper>, IShopService
    {
        public ShopImplementation() : base(new ShopMapper())
        {
        }

        public ShopImplementation(ShopMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
