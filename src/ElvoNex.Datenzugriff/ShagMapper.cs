/*
 * Sets up the key-based mapper for Shag with shag_mandant and shag_key_agru as key columns.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class ShagMapper : FachschluesselDatenMapper<Shag>, IShagMapper
    {
        public ShagMapper() : base(false, "shag_mandant", "shag_key_agru")
        {
        }
    }
}
