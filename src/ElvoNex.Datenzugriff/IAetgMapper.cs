/*
 * Contract of AetgMapper; it adds no members to IDatenMapper<Aetg>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAetgMapper : IDatenMapper<Aetg>
    {
    }
}
