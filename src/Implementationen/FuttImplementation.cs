using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FuttImplementation : ImplementationenBasis<Futt, DatenMapper<Futt>>, IImplementation<Futt>
    {
        public FuttImplementation() : base(new DatenMapper<Futt>())
        {
        }

        public FuttImplementation(DatenMapper<Futt> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
