using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Retourenposition (Tabelle rvwp). Hier nur die Spalten, die RvwpImplementation und die Kennzahlen brauchen; ret-a ergaenzt.</summary>
    [DataContract]
    public class Rvwp : AbbildungBasis
    {
        [DataMember] public short rvwp_mandant { get; set; }
        [DataMember] public int rvwp_key_rvwp { get; set; }
        [DataMember] public int rvwp_key_agru { get; set; }
        [DataMember] public short rvwp_key_aaus { get; set; }
        [DataMember] public decimal rvwp_menge { get; set; }
        [DataMember] public string rvwp_retourennummer { get; set; }
        [DataMember] public int? rvwp_posnr { get; set; }
        [DataMember] public byte rvwp_status_lieferant { get; set; }
        [DataMember] public int? rvwp_key_wunsch { get; set; }
        [DataMember] public int? rvwp_key_guts { get; set; }
        [DataMember] public decimal rvwp_gutschriftswert { get; set; }
        [DataMember] public byte? rvwp_antwortart { get; set; }
        [DataMember] public DateTime? rvwp_anlagedatum { get; set; }

        public override string Key
        {
            get { return rvwp_key_rvwp.ToString(); }
        }
    }
}
