/*
 * Mapper contract for Wabe; it adds nothing to IDatenMapper<Wabe>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IWabeMapper : IDatenMapper<Wabe>
    {
    }
}
