using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FarbImplementation : ImplementationenBasis<Farb, DatenMapper<Farb>>, IImplementation<Farb>
    {
        public FarbImplementation() : base(new DatenMapper<Farb>())
        {
        }

        public FarbImplementation(DatenMapper<Farb> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
