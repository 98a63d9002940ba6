using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Rabatt einer gespeicherten Rabattkalkulation (Tabelle prak); prak_key_prak nennt die Kalkulation, prak_posnr den Rabatt darin.</summary>
    [DataContract]
    public class Prak : AbbildungBasis
    {
        [DataMember] public short prak_mandant { get; set; }
        [DataMember] public int prak_key_prak { get; set; }
        [DataMember] public byte prak_posnr { get; set; }
        [DataMember] public int prak_key_agru { get; set; }
        [DataMember] public string prak_bez { get; set; }
        [DataMember] public decimal prak_rabatt { get; set; }
        [DataMember] public bool prak_additiv { get; set; }
    }
}
