/*
 * Redeclares two IImplementation<Awal> members with new, so they carry [OperationContract] in this
 * contract.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IAwalService : IImplementation<Awal>
    {
        [OperationContract]
        new ObservableCollection<Awal> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Awal element);
    }
}
