/*
 * Declares the Bril mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBrilMapper : IDatenMapper<Bril>
    {
    }
}
