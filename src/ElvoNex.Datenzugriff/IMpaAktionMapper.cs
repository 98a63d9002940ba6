/*
 * Mapper contract for MarktplatzPreiseAktion, adding no members to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IMpaAktionMapper : IDatenMapper<MarktplatzPreiseAktion>
    {
    }
}
