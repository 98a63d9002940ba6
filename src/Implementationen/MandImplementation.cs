/*
 * Mand service: either the default MandMapper or an injected mapper with session factory, with
 * only the inherited operations.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Mandanten (mand).</summary>
    public class MandImplementation : ImplementationenBasis<Mand, IMandMapper>, IMandService
    {
        public MandImplementation() : base(new MandMapper())
        {
        }

        public MandImplementation(IMandMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
