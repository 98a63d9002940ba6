/*
 * Lein service with a plain DatenMapper and only the inherited operations.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class LeinImplementation : ImplementationenBasis<Lein, DatenMapper<Lein>>, ILeinService
    {
        public LeinImplementation() : base(new DatenMapper<Lein>())
        {
        }
    }
}
