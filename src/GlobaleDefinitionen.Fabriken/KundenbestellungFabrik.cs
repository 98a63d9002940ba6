/*
 * Gives the customer-order code its factory. Each Invoke call builds a new Fabrik instance.
 */
using ElvoNex.GlobaleDefinitionen.Backend.Fabriken;

namespace GlobaleDefinitionen.Fabriken
{
    /// <summary>Die Fabrik der Kundenbestellung (Belege).</summary>
    public static class KundenbestellungFabrik
    {
        public static IFabrik Invoke()
        {
            return new Fabrik();
        }
    }
}
