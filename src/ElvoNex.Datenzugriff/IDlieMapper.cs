/*
 * Declares the Dlie mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IDlieMapper : IDatenMapper<Dlie>
    {
    }
}
