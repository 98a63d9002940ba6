using ElvoNex.GlobaleDefinitionen.Backend.Fabriken;

namespace GlobaleDefinitionen.Fabriken
{
    /// <summary>Die Fabrik der Stammdaten-Dienste (Textbausteine, ...).</summary>
    public static class StammdatenFabrik
    {
        /// <summary>
        /// A new Fabrik for each call, never a shared instance.
        /// </summary>
        public static IFabrik Invoke()
        {
            return new Fabrik();
        }
    }
}
