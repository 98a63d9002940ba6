/*
 * WCF contract exposing filtered reads and saving of OrderDetail records, both redeclared with new
 * to carry [OperationContract].
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IOrderDetailService : IImplementation<OrderDetail>
    {
        [OperationContract]
        new ObservableCollection<OrderDetail> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, OrderDetail element);
    }
}
