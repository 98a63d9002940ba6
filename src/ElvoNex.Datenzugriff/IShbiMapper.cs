/*
 * Mapper contract for Shbi that adds nothing to IDatenMapper<Shbi>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IShbiMapper : IDatenMapper<Shbi>
    {
    }
}
