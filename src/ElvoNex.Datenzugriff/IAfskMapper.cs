/*
 * Declares the Afsk mapper, which adds nothing to the inherited IDatenMapper members.
 */
using GlobaleDefinitionen;
using GlobaleDefinitionen.Artikelverwaltung;

namespace ElvoNex.Datenzugriff
{
    public interface IAfskMapper : IDatenMapper<Afsk>
    {
    }
}
