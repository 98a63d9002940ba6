/*
 * Kabp service that adds nothing to the base; its constructors choose between the default
 * KabpMapper, a given mapper with the default session factory, or both given.
 */
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class KabpImplementation : ImplementationenBasis<Kabp, IKabpMapper>, IKabpService
    {
        public KabpImplementation() : base(new KabpMapper())
        {
        }

        public KabpImplementation(IKabpMapper mapper) : base(mapper)
        {
        }

        public KabpImplementation(IKabpMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
