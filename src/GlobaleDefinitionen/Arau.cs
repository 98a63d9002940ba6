using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Stelle des Artikelnummernaufbaus (Tabelle arau): an Position arau_position steht Element arau_element.</summary>
    [DataContract]
    public class Arau : AbbildungBasis
    {
        [DataMember] public short arau_key_gebe { get; set; }
        [DataMember] public byte arau_position { get; set; }
        [DataMember] public int arau_element { get; set; }
    }
}
