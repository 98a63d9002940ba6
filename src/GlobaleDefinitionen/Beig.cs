using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Bestelleigenschaft (Tabelle beig): Kennzeichen beig_eigenschaft ("S" = Standard) und Bezeichnung.</summary>
    [DataContract]
    public class Beig : AbbildungBasis
    {
        [DataMember] public short beig_mandant { get; set; }
        [DataMember] public string beig_eigenschaft { get; set; }
        [DataMember] public string beig_bez { get; set; }
    }
}
