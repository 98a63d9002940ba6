using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IMaplMapper : IDatenMapper<Mapl>
    {
    }
}
