using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Verkaufte (Vk) und eingegangene (We) Menge eines Artikels an einem Tag, in einer Woche oder einem Monat.</summary>
    [DataContract]
    public class KennzahlenWerteZeitraum
    {
        [DataMember] public int Jahr { get; set; }
        [DataMember] public int Monat { get; set; }
        [DataMember] public int Woche { get; set; }
        [DataMember] public int Tag { get; set; }
        [DataMember] public decimal Vk { get; set; }
        [DataMember] public decimal We { get; set; }
    }
}
