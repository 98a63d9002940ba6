/*
 * Mapper contract for Nosm that adds nothing to IDatenMapper<Nosm>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface INosmMapper : IDatenMapper<Nosm>
    {
    }
}
