/*
 * Mapper contract for Diku; it adds nothing to IDatenMapper<Diku>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IDikuMapper : IDatenMapper<Diku>
    {
    }
}
