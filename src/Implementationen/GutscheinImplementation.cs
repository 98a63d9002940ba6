using System.Security.Cryptography;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Der Zusatz einer Gutscheinnummer (Option 358): vier Zufallsziffern, damit die Nummern nicht zu erraten sind.</summary>
    public class GutscheinImplementation : IGutscheinService
    {
        public string ErzeugeGutscheinnummernSuffix()
        {
            var bytes = new byte[4];
            using (var zufall = RandomNumberGenerator.Create())
            {
                zufall.GetBytes(bytes);
            }
            return (System.BitConverter.ToUInt32(bytes, 0) % 10000).ToString("D4");
        }
    }
}
