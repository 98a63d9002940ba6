/*
 * Service for absa rows built on ImplementationenBasis; the parameterless constructor uses a
 * StammdatenMapper given absa_mandant and absa_absa, and the other takes a mapper and a session
 * factory.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AbsaImplementation : ImplementationenBasis<Absa, DatenMapper<Absa>>, IAbsaService
    {
        public AbsaImplementation() : base(new StammdatenMapper<Absa>("absa_mandant", "absa_absa"))
        {
        }

        public AbsaImplementation(DatenMapper<Absa> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
