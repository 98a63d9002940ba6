/*
 * Mapper contract for Shag, with no members beyond IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IShagMapper : IDatenMapper<Shag>
    {
    }
}
