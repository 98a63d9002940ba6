using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class FarbImplementation : ImplementationenBasis<Farb, DatenMapper<Farb>>, IFarbService
    {
        public FarbImplementation() : base(new StammdatenMapper<Farb>("farb_mandant", "farb_farbe"))
        {
        }

        public FarbImplementation(DatenMapper<Farb> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
