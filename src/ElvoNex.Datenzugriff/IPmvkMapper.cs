/*
 * Mapper contract for Pmvk that adds nothing to IDatenMapper<Pmvk>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IPmvkMapper : IDatenMapper<Pmvk>
    {
    }
}
