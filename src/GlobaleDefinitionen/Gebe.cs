using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Geschaeftsbereich (Tabelle gebe); gebe_fedas: die Warengruppen sind Fedas-Nummern.</summary>
    [DataContract]
    public class Gebe : AbbildungBasis
    {
        [DataMember] public short gebe_key_gebe { get; set; }
        [DataMember] public bool? gebe_fedas { get; set; }
        [DataMember] public short? gebe_len_wgru { get; set; }
        [DataMember] public short gebe_mandant { get; set; }
    }
}
