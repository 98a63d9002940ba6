using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Artikel zu EANs. Die Implementation traegt [OperationBehavior]: kein IImplementation&lt;ArtikelInfo&gt;.</summary>
    [ServiceContract]
    public interface IArtikelInfoService
    {
        [OperationContract]
        IList<ArtikelInfo> ErmittleArtikelInfosAusEans(ServerParameter serverParameter, string aenliste);
    }
}
