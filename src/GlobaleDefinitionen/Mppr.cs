using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Marktplatzpreis einer Artikelausfuehrung (Tabelle mppr), gueltig von mppr_von bis mppr_bis (offen, wenn leer).</summary>
    [DataContract]
    public class Mppr : AbbildungBasis
    {
        [DataMember] public short mppr_mandant { get; set; }
        [DataMember] public int mppr_key_mapl { get; set; }
        [DataMember] public int mppr_key_agru { get; set; }
        [DataMember] public byte mppr_key_aaus { get; set; }
        [DataMember] public decimal mppr_vk_preis { get; set; }
        [DataMember] public DateTime mppr_von { get; set; }
        [DataMember] public DateTime? mppr_bis { get; set; }
    }
}
