/*
 * Exposes Lsbd records as a service by binding ImplementationenBasis to the Lsbd entity and its
 * mapper; the constructors differ only in what they inject.
 */
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;


namespace Implementationen
{
    public class LsbdImplementation : ImplementationenBasis<Lsbd, ILsbdMapper>, ILsbdService
    {
        public LsbdImplementation() : base (new LsbdMapper())
        {}
        
        public LsbdImplementation(ILsbdMapper mapper) : base(mapper)
        {}

        public LsbdImplementation(ILsbdMapper mapper, IDbSessionFactory sessionFactory) : base(mapper,sessionFactory)
        {}
    }
}
