/*
 * WCF operation that generates a suffix string for voucher numbers.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IGutscheinService
    {
        [OperationContract]
        string ErzeugeGutscheinnummernSuffix();
    }
}
