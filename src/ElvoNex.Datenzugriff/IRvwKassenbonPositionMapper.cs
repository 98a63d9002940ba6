namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Mapper der Kassenbonpositionen einer Kundenretoure (kabp). Hier nur der Name, den DatenMapperFabrik (ret-a) braucht;
    /// ret-a macht daraus IDatenMapper&lt;RvwKassenbonPosition&gt;.
    /// </summary>
    public interface IRvwKassenbonPositionMapper
    {
    }
}
