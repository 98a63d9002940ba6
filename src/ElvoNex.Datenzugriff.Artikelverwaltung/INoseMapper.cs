/*
 * Mapper contract for nose rows, adding nothing to the generic data mapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    public interface INoseMapper : IDatenMapper<Nose>
    {
    }
}
