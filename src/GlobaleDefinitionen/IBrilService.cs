/*
 * WCF operation that stores a path for a haendlerid.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IBrilService
    {
        [OperationContract]
        FehlerObjekt SpeicherePfadFuer(int haendlerid, string pfad);
    }
}
