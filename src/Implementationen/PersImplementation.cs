/*
 * Pers service with a plain DatenMapper and only the inherited operations.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class PersImplementation : ImplementationenBasis<Pers, DatenMapper<Pers>>, IPersService
    {
        public PersImplementation() : base(new DatenMapper<Pers>())
        {
        }
    }
}
