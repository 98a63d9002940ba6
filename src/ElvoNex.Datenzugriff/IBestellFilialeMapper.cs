/*
 * Declares the BestellFiliale mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBestellFilialeMapper : IDatenMapper<BestellFiliale>
    {
    }
}
