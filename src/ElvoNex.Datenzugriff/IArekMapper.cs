/*
 * Declares the Arek mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArekMapper : IDatenMapper<Arek>
    {
    }
}
