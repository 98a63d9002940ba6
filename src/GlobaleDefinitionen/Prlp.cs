using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Preislagen-Stufe (Tabelle prlp): in der Preislagengruppe prlp_prlg gilt sie bis zum VK prlp_vk_bis.</summary>
    [DataContract]
    public class Prlp : AbbildungBasis
    {
        [DataMember] public short prlp_mandant { get; set; }
        [DataMember] public int prlp_key_prlp { get; set; }
        [DataMember] public string prlp_prlg { get; set; }
        [DataMember] public decimal prlp_vk_bis { get; set; }
    }
}
