/*
 * Declares the Aein mapper, which adds no members to IDatenMapper.
 */
using GlobaleDefinitionen.Einstellungenverwaltung;

namespace ElvoNex.Datenzugriff
{
    public interface IAeinMapper : IDatenMapper<Aein>
    {
    }
}
