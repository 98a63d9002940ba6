using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine importierte Standardbridge-Datei (Tabelle brik).</summary>
    [DataContract]
    public class Brik : AbbildungBasis
    {
        [DataMember] public int brik_key_brik { get; set; }
    }
}
