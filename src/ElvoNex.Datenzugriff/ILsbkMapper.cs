/*
 * Declares the Lsbk mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ILsbkMapper : IDatenMapper<Lsbk>
    {
    }
}
