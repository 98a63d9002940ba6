/*
 * Mapper contract for Rvwb, with no members beyond IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IRvwbMapper : IDatenMapper<Rvwb>
    {
    }
}
