/*
 * Exposes Lsbk records as a service by binding ImplementationenBasis to the Lsbk entity and its
 * mapper; the constructors differ only in what they inject.
 */
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class LsbkImplementation : ImplementationenBasis<Lsbk, ILsbkMapper>, ILsbkService
    {
        public LsbkImplementation() : base (new LsbkMapper())
        {}
        
        public LsbkImplementation(ILsbkMapper mapper) : base(mapper)
        {}

        public LsbkImplementation(ILsbkMapper mapper, IDbSessionFactory sessionFactory) : base(mapper,sessionFactory)
        {}
    }
}
