using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Belegposition (Tabelle blgp); offen, solange sie nicht erledigt ist.</summary>
    [DataContract]
    public class Blgp : AbbildungBasis
    {
        [DataMember] public short blgp_mandant { get; set; }
        [DataMember] public int blgp_key_blgp { get; set; }
        [DataMember] public int blgp_key_agru { get; set; }
        [DataMember] public bool blgp_erledigt { get; set; }
    }
}
