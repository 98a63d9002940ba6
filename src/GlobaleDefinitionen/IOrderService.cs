/*
 * WCF contract for Order records: reads take an OrderFilterParameter object instead of a
 * Filterkriterium list, and saving is redeclared with new.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IOrderService : IImplementation<Order>
    {
        [OperationContract]
        ObservableCollection<Order> HoleAlleFuerParameter(ServerParameter serverParameter, OrderFilterParameter parameter);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Order element);
    }
}
