/*
 * Declares the Blgp mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBlgpMapper : IDatenMapper<Blgp>
    {
    }
}
