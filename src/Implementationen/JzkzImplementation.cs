/*
 * Jzkz service using a StammdatenMapper built from the column names jzkz_mandant and jzkz_jzkz;
 * the second constructor takes mapper and session factory from the caller.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class JzkzImplementation : ImplementationenBasis<Jzkz, DatenMapper<Jzkz>>, IJzkzService
    {
        public JzkzImplementation() : base(new StammdatenMapper<Jzkz>("jzkz_mandant", "jzkz_jzkz"))
        {
        }

        public JzkzImplementation(DatenMapper<Jzkz> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
