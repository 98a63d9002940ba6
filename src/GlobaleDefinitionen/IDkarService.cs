/*
 * WCF contract over Dkar: the filtered read and the save are redeclared with new and
 * [OperationContract], which makes them service operations.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IDkarService : IImplementation<Dkar>
    {
        [OperationContract]
        new ObservableCollection<Dkar> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Dkar element);
    }
}
