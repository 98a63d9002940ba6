using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Sammeldruck: Etiketten- und Karteikarten-Druckjobs fuer gefilterte Artikel oder Auftraege.</summary>
    [ServiceContract]
    public interface ISammeldruckService
    {
        [OperationContract]
        FehlerObjekt ErstelleDruckjobs(ServerParameter serverParameter, Sammeldruck sammeldruckParameter);
    }
}
