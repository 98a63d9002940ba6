/*
 * Declares the InbPosition mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IInbPositionMapper : IDatenMapper<InbPosition>
    {
    }
}
