/*
 * Binds the generic ImplementationenBasis to Epap with an IEpapMapper; the constructors only
 * choose the mapper and optional session factory, defaulting to a new EpapMapper.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class EpapImplementation : ImplementationenBasis<Epap, IEpapMapper>, IEpapService
    {
        public EpapImplementation() : base(new EpapMapper())
        { }

        public EpapImplementation(IEpapMapper mapper) : base(mapper)
        { }

        public EpapImplementation(IEpapMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        { }
    }
}
