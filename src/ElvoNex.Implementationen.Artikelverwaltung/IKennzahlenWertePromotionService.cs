/*
 * WCF service contract, marked with ServiceContract and OperationContract, whose one operation
 * returns KennzahlenWertePromotion entries for a keyAgru.
 */
using System.Collections.Generic;
using ElvoNex.Implementationen.Artikelverwaltung;
using System.ServiceModel;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    [ServiceContract]
    public interface IKennzahlenWertePromotionService
    {
        [OperationContract]
        IList<KennzahlenWertePromotion> HoleKennzahlenPromotion(ServerParameter serverParameter, int keyAgru);
    }
}
