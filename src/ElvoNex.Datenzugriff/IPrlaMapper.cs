/*
 * Mapper contract for Prla, with no members beyond IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IPrlaMapper : IDatenMapper<Prla>
    {
    }
}
