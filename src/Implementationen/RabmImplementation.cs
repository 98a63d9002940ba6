/*
 * Service for Rabm records on ImplementationenBasis with a plain DatenMapper; the second
 * constructor lets mapper and session factory be supplied from outside.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class RabmImplementation : ImplementationenBasis<Rabm, DatenMapper<Rabm>>, IRabmService
    {
        public RabmImplementation() : base(new DatenMapper<Rabm>())
        {
        }

        public RabmImplementation(DatenMapper<Rabm> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
