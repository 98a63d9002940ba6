using ElvoNex.GlobaleDefinitionen.Kundenbestellung;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Mapper der Kassenbonpositionen einer Kundenretoure (kabp).</summary>
    public interface IRvwKassenbonPositionMapper : IDatenMapper<RvwKassenbonPosition>
    {
    }
}
