/*
 * Data service for Dkar records built on ImplementationenBasis with an IDkarMapper; it uses a new
 * DkarMapper or takes a mapper and, optionally, a session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class DkarImplementation : ImplementationenBasis<Dkar, IDkarMapper>, IDkarService
    {
        public DkarImplementation() : base(new DkarMapper())
        {
        }

        public DkarImplementation(IDkarMapper mapper) : base(mapper)
        {
        }

        public DkarImplementation(IDkarMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
