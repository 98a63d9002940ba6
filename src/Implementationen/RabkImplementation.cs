/*
 * Service for Rabk records on ImplementationenBasis with a plain DatenMapper; the second
 * constructor lets mapper and session factory be supplied from outside.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class RabkImplementation : ImplementationenBasis<Rabk, DatenMapper<Rabk>>, IRabkService
    {
        public RabkImplementation() : base(new DatenMapper<Rabk>())
        {
        }

        public RabkImplementation(DatenMapper<Rabk> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
