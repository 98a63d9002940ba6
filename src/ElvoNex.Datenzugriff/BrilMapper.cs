/*
 * Mapper for table bril, using only the inherited DatenMapper behaviour.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class BrilMapper : DatenMapper<Bril>, IBrilMapper
    {
    }
}
