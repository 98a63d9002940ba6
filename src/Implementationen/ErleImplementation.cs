/*
 * Service for erle; the default mapper is a StammdatenMapper given the mandant and erlebnis column
 * names.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ErleImplementation : ImplementationenBasis<Erle, DatenMapper<Erle>>, IErleService
    {
        public ErleImplementation() : base(new StammdatenMapper<Erle>("erle_mandant", "erle_erlebnis"))
        {
        }

        public ErleImplementation(DatenMapper<Erle> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
