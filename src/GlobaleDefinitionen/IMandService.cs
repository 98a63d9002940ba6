using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Mandanten (mand).</summary>
    [ServiceContract]
    public interface IMandService : IImplementation<Mand>
    {
        /// <summary>Die Parameternamen sind so, wie PmaReportImplementation sie benannt uebergibt.</summary>
        [OperationContract]
        new ObservableCollection<Mand> HoleAlleFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filter);
    }
}
