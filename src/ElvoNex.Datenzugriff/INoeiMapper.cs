/*
 * Mapper contract for Noei that adds nothing to IDatenMapper<Noei>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface INoeiMapper : IDatenMapper<Noei>
    {
    }
}
