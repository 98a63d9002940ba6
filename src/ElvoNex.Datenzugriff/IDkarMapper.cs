/*
 * Declares the Dkar mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IDkarMapper : IDatenMapper<Dkar>
    {
    }
}
