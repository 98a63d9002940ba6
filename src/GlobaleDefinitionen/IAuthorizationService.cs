using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Systemrechte des Benutzers eines Aufrufs.</summary>
    [ServiceContract]
    public interface IAuthorizationService
    {
        [OperationContract]
        bool HatSystemberechtigung(ServerParameter parameter, string recht);
    }
}
