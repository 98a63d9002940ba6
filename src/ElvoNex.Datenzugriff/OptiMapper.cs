using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class OptiMapper : DatenMapper<Opti>, IOptiMapper
    {
    }
}
