/*
 * Declares the WCF contract for shag. The new modifier re-declares the inherited filter read and
 * save so that they carry [OperationContract] and become service operations.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IShagService : IImplementation<Shag>
    {
        [OperationContract]
        new ObservableCollection<Shag> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Shag element);
    }
}
