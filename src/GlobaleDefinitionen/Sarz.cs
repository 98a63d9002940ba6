using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine EAN eines Schaufensterartikels des Webshops (Tabelle sarz; sarz_key_wart ist der Artikel im Webshop).</summary>
    [DataContract]
    public class Sarz : AbbildungBasis
    {
        [DataMember] public int sarz_key_sarz { get; set; }
        [DataMember] public short sarz_mandant { get; set; }
        [DataMember] public int sarz_key_wart { get; set; }
        [DataMember] public string sarz_ean { get; set; }
    }
}
