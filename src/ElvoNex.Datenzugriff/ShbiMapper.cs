/*
 * Sets up the key-based mapper for Shbi with shbi_mandant, shbi_key_agru, shbi_key_aaus and
 * shbi_bildnr as key columns.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class ShbiMapper : FachschluesselDatenMapper<Shbi>, IShbiMapper
    {
        public ShbiMapper() : base(false, "shbi_mandant", "shbi_key_agru", "shbi_key_aaus", "shbi_bildnr")
        {
        }
    }
}
