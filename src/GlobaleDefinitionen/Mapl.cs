using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Marktplatz (Tabelle mapl).</summary>
    [DataContract]
    public class Mapl : AbbildungBasis
    {
        [DataMember] public int mapl_key_mapl { get; set; }
        [DataMember] public string mapl_bezeichnung { get; set; }
    }
}
