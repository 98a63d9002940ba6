/*
 * Mapper contract for Reql that adds nothing to IDatenMapper<Reql>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IReqlMapper : IDatenMapper<Reql>
    {
    }
}
