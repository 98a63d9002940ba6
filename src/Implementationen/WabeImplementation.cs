/*
 * Service for Wabe records backed by WabeMapper; the second constructor accepts any IWabeMapper
 * and a session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class WabeImplementation : ImplementationenBasis<Wabe, IWabeMapper>, IWabeService
    {
        public WabeImplementation() : base(new WabeMapper())
        {
        }

        public WabeImplementation(IWabeMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
