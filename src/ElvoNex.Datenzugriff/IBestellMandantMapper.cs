/*
 * Declares the BestellMandant mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBestellMandantMapper : IDatenMapper<BestellMandant>
    {
    }
}
