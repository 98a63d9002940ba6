/*
 * Mapper contract for Opti; it adds nothing to IDatenMapper<Opti>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IOptiMapper : IDatenMapper<Opti>
    {
    }
}
