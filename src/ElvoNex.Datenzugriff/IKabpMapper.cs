/*
 * Declares the Kabp mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IKabpMapper : IDatenMapper<Kabp>
    {
    }
}
