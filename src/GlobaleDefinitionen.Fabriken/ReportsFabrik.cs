/*
 * Gives the report-generator code its factory. Each Invoke call builds a new Fabrik instance.
 */
using ElvoNex.GlobaleDefinitionen.Backend.Fabriken;

namespace GlobaleDefinitionen.Fabriken
{
    /// <summary>Die Fabrik der Report-Erzeuger.</summary>
    public static class ReportsFabrik
    {
        public static IFabrik Invoke()
        {
            return new Fabrik();
        }
    }
}
