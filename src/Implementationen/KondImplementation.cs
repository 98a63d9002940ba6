/*
 * Kond service on ImplementationenBasis, using by default a StammdatenMapper built with the column
 * names kond_mandant and kond_key_kond.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class KondImplementation : ImplementationenBasis<Kond, DatenMapper<Kond>>, IKondService
    {
        public KondImplementation() : base(new StammdatenMapper<Kond>("kond_mandant", "kond_key_kond"))
        {
        }

        public KondImplementation(DatenMapper<Kond> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
