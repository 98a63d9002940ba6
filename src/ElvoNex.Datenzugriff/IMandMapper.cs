/*
 * Declares the Mand mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IMandMapper : IDatenMapper<Mand>
    {
    }
}
