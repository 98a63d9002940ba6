/*
 * Data service for Fedas on a DatenMapper, with an optional constructor that takes a mapper and a
 * session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FedasImplementation : ImplementationenBasis<Fedas, DatenMapper<Fedas>>, IImplementation<Fedas>
    {
        public FedasImplementation() : base(new DatenMapper<Fedas>())
        {
        }

        public FedasImplementation(DatenMapper<Fedas> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
