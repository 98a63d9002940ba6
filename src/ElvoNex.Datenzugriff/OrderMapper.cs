using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Tabelle order des Mandanten (order ist in SQL ein Schluesselwort; nach "dbo." nimmt PostgreSQL es als Namen).</summary>
    public class OrderMapper : DatenMapper<Order>, IOrderMapper
    {
        public ObservableCollection<Order> HoleAlleFuerParameter(ServerParameter serverParameter, OrderFilterParameter parameter)
        {
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>());
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = "SELECT * FROM dbo.order WHERE order_mandant = @Mandant " + PlatzhalterWhere + " ORDER BY order_key_order";
        }
    }
}
