/*
 * Extends IDatenMapper<Order> with one query returning the Order entries that match an
 * OrderFilterParameter.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IOrderMapper : IDatenMapper<Order>
    {
        ObservableCollection<Order> HoleAlleFuerParameter(ServerParameter serverParameter, OrderFilterParameter parameter);
    }
}
