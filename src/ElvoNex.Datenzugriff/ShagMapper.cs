using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class ShagMapper : DatenMapper<Shag>, IShagMapper
    {
    }
}
