/*
 * Declares an empty class with no fields, methods or behaviour.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class KennzahlenAuswertungPromotion
    {

    }
}
