/*
 * Service for Reql records backed by ReqlMapper; the second constructor accepts any IReqlMapper
 * together with a session factory from outside.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ReqlImplementation : ImplementationenBasis<Reql, IReqlMapper>, IReqlService
    {
        public ReqlImplementation() : base(new ReqlMapper())
        {
        }

        public ReqlImplementation(IReqlMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
