using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Filialen zur Auswahl auf den IPOS-Handhelds.</summary>
    [ServiceContract]
    public interface ILogFilialErmittlerService
    {
        [OperationContract]
        IList<LogFiliale> HoleFilialen(ServerParameter serverParameter);
    }
}
