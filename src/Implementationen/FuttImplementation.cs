/*
 * Service for futt; the default mapper is a StammdatenMapper on the mandant and futter columns.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FuttImplementation : ImplementationenBasis<Futt, DatenMapper<Futt>>, IFuttService
    {
        public FuttImplementation() : base(new StammdatenMapper<Futt>("futt_mandant", "futt_futter"))
        {
        }

        public FuttImplementation(DatenMapper<Futt> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
