using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Belegtext (Tabelle batb) zu einer Belegart (batb_key_blga, z. B. 160/170 fuer Retouren).</summary>
    [DataContract]
    public class Batb : AbbildungBasis
    {
        [DataMember] public short batb_mandant { get; set; }
        [DataMember] public int batb_key_batb { get; set; }
        [DataMember] public string batb_key_blga { get; set; }
        [DataMember] public string batb_text { get; set; }
    }
}
