/*
 * Exposes one WCF operation that returns KennzahlenWerteBpar for a keyAgru and keyAaus pair.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IBparService : IImplementation<Bpar>
    {
        [OperationContract]
        KennzahlenWerteBpar HoleKennzahlenWerte(ServerParameter serverParameter, int keyAgru, short keyAaus);
    }
}
