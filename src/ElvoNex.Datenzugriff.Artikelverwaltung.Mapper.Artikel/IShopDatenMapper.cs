/*
 * Declares the data-mapper contract for a product's online-shop data.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung.Mapper.Artikel
{
    /// <summary>
    /// Adds nothing to the generic data mapper for ShopDaten.
    /// </summary>
    public interface IShopDatenMapper : IDatenMapper<ShopDaten>
    {
    }
}
