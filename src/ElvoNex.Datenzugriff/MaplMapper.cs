using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class MaplMapper : DatenMapper<Mapl>, IMaplMapper
    {
    }
}
