using System.Collections.Generic;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IKennzahlenWertePromotionService
    {
        IList<KennzahlenWertePromotion> HoleKennzahlenPromotion(ServerParameter serverParameter, int keyAgru);
    }
}
