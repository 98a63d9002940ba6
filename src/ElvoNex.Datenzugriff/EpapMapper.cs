using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Access Points (dbo.epap), allgemein ueber DatenMapper.</summary>
    public class EpapMapper : DatenMapper<Epap>, IEpapMapper
    {
    }
}
