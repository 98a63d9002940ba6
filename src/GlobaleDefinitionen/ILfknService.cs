/*
 * WCF contract for Lfkn: the full and filtered reads are redeclared with new and
 * [OperationContract], and nothing else is added.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface ILfknService : IImplementation<Lfkn>
    {
        [OperationContract]
        new ObservableCollection<Lfkn> HoleAlle(ServerParameter parameter);

        [OperationContract]
        new ObservableCollection<Lfkn> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
