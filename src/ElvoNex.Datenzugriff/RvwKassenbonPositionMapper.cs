namespace ElvoNex.Datenzugriff
{
    /// <summary>Der Mapper der Kassenbonpositionen einer Kundenretoure (kabp) auf einer unverschluesselten Datenbank; ret-a fuellt ihn.</summary>
    public class RvwKassenbonPositionMapper : IRvwKassenbonPositionMapper
    {
    }
}
