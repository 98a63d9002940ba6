/*
 * Exposes Nosm data through ImplementationenBasis with no added members; the constructors only
 * choose the mapper and session factory passed to the base.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class NosmImplementation : ImplementationenBasis<Nosm, INosmMapper>, INosmService, IImplementation<Nosm>
    {
        public NosmImplementation() : base(new NosmMapper()) {}
        public NosmImplementation(INosmMapper mapper) : base(mapper) {}
        public NosmImplementation(INosmMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory) {}
    }
}
