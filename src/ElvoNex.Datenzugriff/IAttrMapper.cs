/*
 * Declares the Attr mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAttrMapper : IDatenMapper<Attr>
    {
    }
}
