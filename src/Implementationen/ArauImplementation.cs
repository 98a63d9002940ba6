/*
 * Service for arau rows that takes all its behaviour from ImplementationenBasis, with either a
 * plain DatenMapper or a given mapper and session factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class ArauImplementation : ImplementationenBasis<Arau, DatenMapper<Arau>>, IImplementation<Arau>, IArauService
    {
        public ArauImplementation() : base(new DatenMapper<Arau>())
        {
        }

        public ArauImplementation(DatenMapper<Arau> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
