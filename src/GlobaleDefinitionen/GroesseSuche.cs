using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine gefundene Groesse eines Artikels (Position im Groessengang) mit ihrer Menge.</summary>
    [DataContract]
    public class GroesseSuche
    {
        [DataMember] public byte grps_pos_ref { get; set; }
        [DataMember] public int Menge { get; set; }
    }
}
