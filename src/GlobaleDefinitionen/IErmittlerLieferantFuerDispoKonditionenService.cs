/*
 * WCF operation that returns the Lief used for an article's dispo conditions.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IErmittlerLieferantFuerDispoKonditionenService
    {
        [OperationContract]
        Lief ErmittleLieferantFuer(ServerParameter parameter, int keyAgru);
    }
}
