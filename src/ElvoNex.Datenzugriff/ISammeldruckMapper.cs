/*
 * Mapper contract for Sammeldruck that adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ISammeldruckMapper : IDatenMapper<Sammeldruck>
    {
    }
}
