using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Der Mandant als Absender von Belegen.</summary>
    [ServiceContract]
    public interface IBestellMandantService : IImplementation<BestellMandant>
    {
        [OperationContract]
        new ObservableCollection<BestellMandant> HoleAlle(ServerParameter parameter);
    }
}
