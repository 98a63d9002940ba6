/*
 * Declares the Fges mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IFgesMapper : IDatenMapper<Fges>
    {
    }
}
