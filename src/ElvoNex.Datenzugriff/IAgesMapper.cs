/*
 * Contract of AgesMapper; it adds no members to IDatenMapper<Ages>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAgesMapper : IDatenMapper<Ages>
    {
    }
}
