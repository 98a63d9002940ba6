using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAbesMapper : IDatenMapper<Abes>
    {
    }
}
