/*
 * User service over benu. The default constructor uses BenuMapper; the other accepts a mapper and
 * a session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Benutzer (benu).</summary>
    public class BenuImplementation : ImplementationenBasis<Benu, IBenuMapper>, IBenuService
    {
        public BenuImplementation() : base(new BenuMapper())
        {
        }

        public BenuImplementation(IBenuMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
