/*
 * Mapper contract for KundenanschreibenReportdaten that adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IRetourenKundenanschreibenMapper : IDatenMapper<KundenanschreibenReportdaten>
    {
    }
}
