/*
 * Declares the Artikelbild mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArtikelbildMapper : IDatenMapper<Artikelbild>
    {
    }
}
