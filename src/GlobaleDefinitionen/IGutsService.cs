/*
 * WCF lookup of a single Guts by its voucher number.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IGutsService : IImplementation<Guts>
    {
        [OperationContract]
        Guts Hole(ServerParameter parameter, string gutscheinnummer);
    }
}
