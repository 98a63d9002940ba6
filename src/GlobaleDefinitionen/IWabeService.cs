/*
 * Declares the WCF contract for wabe. The filter read is re-declared with new so that it carries
 * [OperationContract] as a service operation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Warenbewegungen (wabe).</summary>
    [ServiceContract]
    public interface IWabeService : IImplementation<Wabe>
    {
        [OperationContract]
        new ObservableCollection<Wabe> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
