/*
 * Redeclares the inherited HoleAlle and HoleAlleFuerFilter with new, so both become WCF operations
 * of this contract, and adds nothing else.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IBestellFilialeService : IImplementation<BestellFiliale>
    {
        [OperationContract]
        new ObservableCollection<BestellFiliale> HoleAlle(ServerParameter parameter);

        [OperationContract]
        new ObservableCollection<BestellFiliale> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
