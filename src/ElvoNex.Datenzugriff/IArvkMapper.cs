/*
 * Declares the Arvk mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArvkMapper : IDatenMapper<Arvk>
    {
    }
}
