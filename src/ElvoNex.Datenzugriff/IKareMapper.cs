/*
 * Declares the Kare mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IKareMapper : IDatenMapper<Kare>
    {
    }
}
