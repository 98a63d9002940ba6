/*
 * Contract for reading the Schaufenster upload address from the settings.
 */
namespace Implementationen.Basisoperationen
{
    public interface IApplicationSettings
    {
        string SchaufensterUploadUri();
    }
}
