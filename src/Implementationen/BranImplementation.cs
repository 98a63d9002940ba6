/*
 * Data service for Bran on a DatenMapper, with an optional constructor that takes a mapper and a
 * session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BranImplementation : ImplementationenBasis<Bran, DatenMapper<Bran>>, IImplementation<Bran>
    {
        public BranImplementation() : base(new DatenMapper<Bran>())
        {
        }

        public BranImplementation(DatenMapper<Bran> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
