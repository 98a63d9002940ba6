using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Das Anfrageprotokoll (reql). Ein Eintrag mit Status Error wird mit seinem Fehler gespeichert.</summary>
    [ServiceContract]
    public interface IReqlService : IImplementation<Reql>
    {
        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Reql element);
    }
}
