using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Hebt die Zuordnung eines Preisetiketts auf (epza und an den Access Points). "Eitikette" ist so geschrieben, wie die Aufrufer es tun.</summary>
    [ServiceContract]
    public interface IEpAufhebungService
    {
        [OperationContract]
        FehlerObjekt HebeAuf(ServerParameter serverParameter, string etikettenId, int keyFili);

        [OperationContract]
        FehlerObjekt HebeAufFallsVorhanden(ServerParameter serverParameter, string etikettenId, int keyFili);

        [OperationContract]
        FehlerObjekt LoescheZuordnung(ServerParameter serverParameter, string etikettenId, int keyFili);

        [OperationContract]
        FehlerObjekt HebeEitiketteInAccessPointsAuf(ServerParameter serverParameter, string etikettenId, int keyFili);
    }
}
