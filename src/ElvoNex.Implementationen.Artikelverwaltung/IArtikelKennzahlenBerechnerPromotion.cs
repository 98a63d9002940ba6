/*
 * Calculator variant filling Artikeldaten from server parameters alone, with no precomputed values
 * passed in.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelKennzahlenBerechnerPromotion : IArtikelKennzahlenBerechner
    {
        void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel);
    }
}
