/*
 * WCF contract for Kabp: the filtered read and the save are redeclared with new and
 * [OperationContract] so they become service operations.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IKabpService : IImplementation<Kabp>
    {
        [OperationContract]
        new ObservableCollection<Kabp> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Kabp element);
    }
}
