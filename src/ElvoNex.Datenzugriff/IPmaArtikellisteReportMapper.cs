/*
 * Mapper contract for PmaArtikellisteReportPosition, with no members of its own.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IPmaArtikellisteReportMapper : IDatenMapper<PmaArtikellisteReportPosition>
    {
    }
}
