using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse (Positionsreferenz im Groessengang, grps_pos_ref) mit der erfassten Menge.</summary>
    [DataContract]
    public class GroesseSuche
    {
        [DataMember] public byte grps_pos_ref { get; set; }
        [DataMember] public string grps_groesse { get; set; }
        [DataMember] public decimal Menge { get; set; }
    }
}
