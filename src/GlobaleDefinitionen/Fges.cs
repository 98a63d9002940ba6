using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Das Geschlecht zu einem FEDAS-Code (Tabelle fges).</summary>
    [DataContract]
    public class Fges : AbbildungBasis
    {
        [DataMember] public string fges_fedas { get; set; }
        [DataMember] public int fges_geschlecht { get; set; }
    }
}
