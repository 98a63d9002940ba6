/*
 * Declares the Awal mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAwalMapper : IDatenMapper<Awal>
    {
    }
}
