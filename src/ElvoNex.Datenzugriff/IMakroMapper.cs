/*
 * Declares the Makro mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IMakroMapper : IDatenMapper<Makro>
    {
    }
}
