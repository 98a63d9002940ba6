/*
 * Reads settings from the application configuration; SchaufensterUploadUri returns the appSettings
 * entry of that name, or null if the entry is missing.
 */
using System.Configuration;

namespace Implementationen.Basisoperationen
{
    /// <summary>Einstellungen der Anwendung aus App.config.</summary>
    public class ApplicationSettings : IApplicationSettings
    {
        public string SchaufensterUploadUri()
        {
            return ConfigurationManager.AppSettings["SchaufensterUploadUri"];
        }
    }
}
