/*
 * Declares the Grps mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IGrpsMapper : IDatenMapper<Grps>
    {
    }
}
