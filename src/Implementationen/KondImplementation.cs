using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class KondImplementation : ImplementationenBasis<Kond, DatenMapper<Kond>>, IKondService
    {
        public KondImplementation() : base(new DatenMapper<Kond>())
        {
        }

        public KondImplementation(DatenMapper<Kond> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
