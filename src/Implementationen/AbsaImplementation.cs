using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AbsaImplementation : ImplementationenBasis<Absa, DatenMapper<Absa>>, IImplementation<Absa>
    {
        public AbsaImplementation() : base(new DatenMapper<Absa>())
        {
        }

        public AbsaImplementation(DatenMapper<Absa> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
