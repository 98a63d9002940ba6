/*
 * Declares the Fwgr mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IFwgrMapper : IDatenMapper<Fwgr>
    {
    }
}
