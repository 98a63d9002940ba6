using ElvoNex.GlobaleDefinitionen.Backend.Fabriken;

namespace GlobaleDefinitionen.Fabriken
{
    /// <summary>Die Fabrik der Schnittstellen zu anderen Systemen (Hochlader, Proxys).</summary>
    public static class EdiFabrik
    {
        /// <summary>
        /// Each call returns a new Fabrik, so no instance is shared between callers.
        /// </summary>
        public static IFabrik Invoke()
        {
            return new Fabrik();
        }
    }
}
