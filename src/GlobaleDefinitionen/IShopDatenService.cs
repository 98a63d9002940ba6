/*
 * Declares the WCF contract for ShopDaten keyed by keyAgru. It can save a record, read the one for
 * a key, and copy one key's data onto a second key.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IShopDatenService
    {
        [OperationContract]
        FehlerObjekt Speichere(ServerParameter parameter, ShopDaten shopDaten);

        [OperationContract]
        ShopDaten HoleShopDatenFuer(ServerParameter parameter, int keyAgru);

        [OperationContract]
        FehlerObjekt KopierenFuer(ServerParameter parameter, int zuKopierendeKeyAgru, int neuerKeyAgru);
    }
}
