using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class WgruImplementation : ImplementationenBasis<Wgru, DatenMapper<Wgru>>, IImplementation<Wgru>
    {
        public WgruImplementation() : base(new DatenMapper<Wgru>())
        {
        }

        public WgruImplementation(DatenMapper<Wgru> mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
