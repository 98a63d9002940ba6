using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Benutzer (dbo.benu).</summary>
    public class BenuMapper : DatenMapper<Benu>, IBenuMapper
    {
    }
}
