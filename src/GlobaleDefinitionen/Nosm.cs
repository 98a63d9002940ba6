using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Lieferant der NOS-Nachbestellung (Tabelle nosm): aktiv, ob je Filiale ein eigener Auftrag entsteht und ob auf die VPE aufgerundet wird.</summary>
    [DataContract]
    public class Nosm : AbbildungBasis
    {
        [DataMember] public short nosm_mandant { get; set; }
        [DataMember] public int nosm_key_lief { get; set; }
        [DataMember] public bool nosm_aktiv { get; set; }
        [DataMember] public bool nosm_pro_filiale_ein_auftrag { get; set; }
        [DataMember] public bool nosm_vpe_aufrunden { get; set; }
    }
}
