/*
 * Declares the Benu mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBenuMapper : IDatenMapper<Benu>
    {
    }
}
