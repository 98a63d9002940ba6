/*
 * Declares the Bere mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBereMapper : IDatenMapper<Bere>
    {
    }
}
