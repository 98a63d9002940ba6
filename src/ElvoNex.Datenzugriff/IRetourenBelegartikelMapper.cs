/*
 * Mapper contract for RetourenBelegartikel, with no members of its own.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IRetourenBelegartikelMapper : IDatenMapper<RetourenBelegartikel>
    {
    }
}
