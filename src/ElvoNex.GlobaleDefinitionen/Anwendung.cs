/*
 * Reads the house currency from the appSettings of the application configuration on each access; a
 * missing key gives null.
 */
using System.Configuration;

namespace ElvoNex.GlobaleDefinitionen
{
    /// <summary>Einstellungen der Anwendung aus App.config.</summary>
    public static class Anwendung
    {
        public static string Hauswaehrung
        {
            get { return ConfigurationManager.AppSettings["Hauswaehrung"]; }
        }
    }
}
