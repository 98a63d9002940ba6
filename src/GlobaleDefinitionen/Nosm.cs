using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Lieferant der NOS-Nachbestellung (Tabelle nosm): aktiv, und ob je Filiale ein eigener Auftrag entsteht.</summary>
    [DataContract]
    public class Nosm : AbbildungBasis
    {
        [DataMember] public short nosm_mandant { get; set; }
        [DataMember] public int nosm_key_lief { get; set; }
        [DataMember] public bool nosm_aktiv { get; set; }
        [DataMember] public bool nosm_pro_filiale_ein_auftrag { get; set; }
    }
}
