using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Benutzer (benu).</summary>
    [ServiceContract]
    public interface IBenuService : IImplementation<Benu>
    {
        /// <summary>Die Parameternamen sind so, wie PmaReportImplementation sie benannt uebergibt.</summary>
        [OperationContract]
        new ObservableCollection<Benu> HoleAlleFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filter);
    }
}
