using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Marktplatzpreise (mppr).</summary>
    [ServiceContract]
    public interface IMpprService : IImplementation<Mppr>
    {
        /// <summary>Uebernimmt die neuen Preise der Aktion als Marktplatzpreise; die Aktion bekommt Status 7.</summary>
        [OperationContract]
        FehlerObjekt SpeichereMarktplatzpreise(ServerParameter serverParameter, Mpak aktion);
    }
}
