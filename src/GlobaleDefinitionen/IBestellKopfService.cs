/*
 * Redeclares HoleAlle and HoleAlleFuerFilter from IImplementation<BestellKopf> with new, so both
 * are published with [OperationContract].
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IBestellKopfService : IImplementation<BestellKopf>
    {
        [OperationContract]
        new ObservableCollection<BestellKopf> HoleAlle(ServerParameter parameter);

        [OperationContract]
        new ObservableCollection<BestellKopf> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
