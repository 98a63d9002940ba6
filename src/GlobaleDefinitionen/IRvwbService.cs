using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die gespeicherten Retourenbelege (rvwb). RvwbImplementation traegt [OperationBehavior], darum erbt diese
    /// Schnittstelle nicht IImplementation&lt;Rvwb&gt; (Mono); was Aufrufer ueber sie rufen, steht hier selbst.</summary>
    [ServiceContract]
    public interface IRvwbService
    {
        [OperationContract]
        ObservableCollection<Rvwb> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        FehlerObjekt SpeichereNeuenReport(ServerParameter parameter, RetourenBeleg beleg);

        [OperationContract]
        FehlerObjekt SetzeStatusLieferant(ServerParameter serverParameter, RetourenBeleg beleg, byte status);
    }
}
