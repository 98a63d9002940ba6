using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Der Mapper, mit dem PmaReportImplementation auf ihrer Basis steht. Die Report-Positionen liefert die Prozedur
    /// ErmittleReportAktionsArtikelListe_IPOS (AusfuehrerPmaReportAktionArtikelHoler); eine Tabelle haben sie nicht.
    /// </summary>
    public class PmaArtikellisteReportMapper : DatenMapper<PmaArtikellisteReportPosition>, IPmaArtikellisteReportMapper
    {
    }
}
