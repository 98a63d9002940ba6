/*
 * Mapper contract for NosEigenschaft, with no members beyond IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface INosEigenschaftMapper : IDatenMapper<NosEigenschaft>
    {
    }
}
