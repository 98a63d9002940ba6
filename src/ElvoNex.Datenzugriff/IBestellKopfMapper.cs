/*
 * Declares the BestellKopf mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBestellKopfMapper : IDatenMapper<BestellKopf>
    {
    }
}
