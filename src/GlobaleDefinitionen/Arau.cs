using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Stelle des Artikelnummernaufbaus (Tabelle arau): an Position arau_position steht Element arau_element;
    /// der Standardbridge-Import liest den Aufbau der Spalte 1 (arau_spalte).</summary>
    [DataContract]
    public class Arau : AbbildungBasis
    {
        [DataMember] public short arau_key_gebe { get; set; }
        [DataMember] public byte arau_position { get; set; }
        [DataMember] public int arau_element { get; set; }
        [DataMember] public byte arau_spalte { get; set; }
    }
}
