using ElvoNex.Datenzugriff;

namespace Datenzugriff
{
    /// <summary>Der Mapper der Kassenbonpositionen einer Kundenretoure auf einer verschluesselten Datenbank (Option 5010).</summary>
    public class RvwKassenbonPositionEncMapper : RvwKassenbonPositionMapper
    {
    }
}
