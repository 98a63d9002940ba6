using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Rabatt der Rabattkalkulation eines Artikels (Tabelle prak), der auf die disponierten Positionen wirkt.</summary>
    [DataContract]
    public class RabattKalkulationPosition
    {
        [DataMember] public byte Position { get; set; }
        [DataMember] public string Bez { get; set; }
        [DataMember] public decimal Rabatt { get; set; }
        [DataMember] public bool Additiv { get; set; }
        [DataMember] public bool Aktiv { get; set; }
    }
}
