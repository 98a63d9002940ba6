/*
 * Adds a read of the promotion key figures for one keyAgru.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IKennzahlenWertePromotionMapper : IDatenMapper<KennzahlenWertePromotion>
    {
        IList<KennzahlenWertePromotion> HoleKennzahlenPromotion(ServerParameter serverParameter, int keyAgru);
    }
}
