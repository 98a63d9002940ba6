/*
 * Declares the Lsbd mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ILsbdMapper : IDatenMapper<Lsbd>
    {
    }
}
