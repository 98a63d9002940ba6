using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class ShbiMapper : DatenMapper<Shbi>, IShbiMapper
    {
    }
}
