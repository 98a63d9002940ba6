/*
 * Service for Weit records with a StammdatenMapper over weit_mandant and weit_weite by default, or
 * any supplied DatenMapper and session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class WeitImplementation : ImplementationenBasis<Weit, DatenMapper<Weit>>, IWeitService
    {
        public WeitImplementation() : base(new StammdatenMapper<Weit>("weit_mandant", "weit_weite"))
        {
        }

        public WeitImplementation(DatenMapper<Weit> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
