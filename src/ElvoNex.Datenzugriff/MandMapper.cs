using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Mandanten (dbo.mand).</summary>
    public class MandMapper : DatenMapper<Mand>, IMandMapper
    {
    }
}
