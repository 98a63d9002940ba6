using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class WeitImplementation : ImplementationenBasis<Weit, DatenMapper<Weit>>, IImplementation<Weit>
    {
        public WeitImplementation() : base(new DatenMapper<Weit>())
        {
        }

        public WeitImplementation(DatenMapper<Weit> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
