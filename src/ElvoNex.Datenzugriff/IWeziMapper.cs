/*
 * Mapper contract for Wezi, with no members beyond IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IWeziMapper : IDatenMapper<Wezi>
    {
    }
}
