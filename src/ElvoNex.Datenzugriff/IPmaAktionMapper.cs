/*
 * Mapper contract for PmaAktion that adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IPmaAktionMapper : IDatenMapper<PmaAktion>
    {
    }
}
