/*
 * Service for Awal records that adds nothing to ImplementationenBasis; the parameterless
 * constructor supplies a new AwalMapper.
 */
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class AwalImplementation : ImplementationenBasis<Awal, IAwalMapper>, IAwalService
    {
        public AwalImplementation() : base(new AwalMapper())
        {
        }

        public AwalImplementation(IAwalMapper mapper) : base(mapper)
        {
        }

        public AwalImplementation(IAwalMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
