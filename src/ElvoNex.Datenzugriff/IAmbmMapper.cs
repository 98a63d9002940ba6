/*
 * Declares the Ambm mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAmbmMapper : IDatenMapper<Ambm>
    {
    }
}
