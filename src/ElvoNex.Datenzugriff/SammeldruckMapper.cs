using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Der Mapper der SammeldruckImplementation; ihre Daten lesen SammeldruckArtikelMapper und SammeldruckAuftragMapper.</summary>
    public class SammeldruckMapper : DatenMapper<Sammeldruck>, ISammeldruckMapper
    {
    }
}
