using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Filialen als Absender von Belegen.</summary>
    [ServiceContract]
    public interface IBestellFilialeService : IImplementation<BestellFiliale>
    {
        [OperationContract]
        new ObservableCollection<BestellFiliale> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
