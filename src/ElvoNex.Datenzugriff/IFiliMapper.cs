/*
 * Declares the Fili mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IFiliMapper : IDatenMapper<Fili>
    {
    }
}
