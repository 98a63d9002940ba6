/*
 * Selects the mandant's shops together with shar_format from dbo.shar. The LEFT JOIN keeps shops
 * without a matching shar row, and their format is then NULL.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Onlineshops des Mandanten mit dem Format ihrer Shopart.</summary>
    public class ShopMapper : DatenMapper<Shop>
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = @"
SELECT shop.*, shar_format
  FROM dbo.shop WITH (NOLOCK)
  LEFT JOIN dbo.shar WITH (NOLOCK)
    ON shar_key_shar = shop_key_shar
 WHERE shop_mandant = @Mandant " + PlatzhalterWhere;
        }
    }
}
