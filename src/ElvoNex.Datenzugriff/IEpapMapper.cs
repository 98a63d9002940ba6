/*
 * Declares the Epap mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IEpapMapper : IDatenMapper<Epap>
    {
    }
}
