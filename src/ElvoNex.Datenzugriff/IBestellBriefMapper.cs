/*
 * Declares the BestellBrief mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBestellBriefMapper : IDatenMapper<BestellBrief>
    {
    }
}
