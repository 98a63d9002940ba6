using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IArauService
    {
        [OperationContract]
        ObservableCollection<Arau> HoleAlle(ServerParameter parameter);

        [OperationContract]
        ObservableCollection<Arau> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
