using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class SohlImplementation : ImplementationenBasis<Sohl, DatenMapper<Sohl>>, IImplementation<Sohl>
    {
        public SohlImplementation() : base(new DatenMapper<Sohl>())
        {
        }

        public SohlImplementation(DatenMapper<Sohl> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
