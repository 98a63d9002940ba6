/*
 * Reads the mandant's orderdetail rows, ordered by their key.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Tabelle orderdetail des Mandanten.</summary>
    public class OrderDetailMapper : DatenMapper<OrderDetail>, IOrderDetailMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.orderdetail WHERE orderdetail_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY orderdetail_key_orderdetail";
        }
    }
}
