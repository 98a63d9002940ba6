/*
 * Service for Sohl records with a StammdatenMapper over sohl_mandant and sohl_sohle by default, or
 * any supplied DatenMapper and session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class SohlImplementation : ImplementationenBasis<Sohl, DatenMapper<Sohl>>, ISohlService
    {
        public SohlImplementation() : base(new StammdatenMapper<Sohl>("sohl_mandant", "sohl_sohle"))
        {
        }

        public SohlImplementation(DatenMapper<Sohl> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
