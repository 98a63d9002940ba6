/*
 * Mapper contract for nosl rows, adding nothing to the generic data mapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    public interface INoslMapper : IDatenMapper<Nosl>
    {
    }
}
