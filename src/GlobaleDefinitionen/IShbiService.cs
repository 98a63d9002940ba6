/*
 * Declares the WCF contract for shbi. The new modifier re-declares the inherited filter read and
 * save so that they carry [OperationContract] and become service operations.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IShbiService : IImplementation<Shbi>
    {
        [OperationContract]
        new ObservableCollection<Shbi> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Shbi element);
    }
}
