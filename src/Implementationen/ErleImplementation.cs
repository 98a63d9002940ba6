using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ErleImplementation : ImplementationenBasis<Erle, DatenMapper<Erle>>, IImplementation<Erle>
    {
        public ErleImplementation() : base(new DatenMapper<Erle>())
        {
        }

        public ErleImplementation(DatenMapper<Erle> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
