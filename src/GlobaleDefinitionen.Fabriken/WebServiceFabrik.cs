using ElvoNex.GlobaleDefinitionen.Backend.Fabriken;

namespace GlobaleDefinitionen.Fabriken
{
    /// <summary>Die Fabrik der Web-Service-Proxys des Webshops (Schaufenster) und ihrer Zuordnungen.</summary>
    public static class WebServiceFabrik
    {
        /// <summary>
        /// Each call creates its own Fabrik, so callers do not share it.
        /// </summary>
        public static IFabrik Invoke()
        {
            return new Fabrik();
        }
    }
}
