/*
 * Data service for Dlie records built on ImplementationenBasis with an IDlieMapper; it uses a new
 * DlieMapper or takes a mapper and, optionally, a session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class DlieImplementation : ImplementationenBasis<Dlie, IDlieMapper>, IDlieService
    {
        public DlieImplementation() : base(new DlieMapper())
        {
        }

        public DlieImplementation(IDlieMapper mapper) : base(mapper)
        {
        }

        public DlieImplementation(IDlieMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
