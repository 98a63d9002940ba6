/*
 * Declares the ArtikelSortiment mapper, which adds nothing to IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArtikelSortimentMapper : IDatenMapper<ArtikelSortiment>
    {
    }
}
