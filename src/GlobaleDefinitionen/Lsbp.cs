using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Groesse eines Artikellieferscheins (Tabelle lsbp): versandte Menge, davon noch nicht empfangen (lsbp_menge_offen),
    /// Stand (StatusTransfer) und letzte Buchung. BkorBuchart ist die Buchungsart des Lieferscheins (lsbk_buchart).
    /// </summary>
    [DataContract]
    public class Lsbp : AbbildungBasis
    {
        [DataMember] public short lsbp_mandant { get; set; }
        [DataMember] public int lsbp_key_lsbp { get; set; }
        [DataMember] public int lsbp_key_lsbk { get; set; }
        [DataMember] public int lsbp_von_key_fili { get; set; }
        [DataMember] public int lsbp_an_key_fili { get; set; }
        [DataMember] public int lsbp_key_agru { get; set; }
        [DataMember] public byte lsbp_key_aaus { get; set; }
        [DataMember] public byte lsbp_pos_ref { get; set; }
        [DataMember] public int lsbp_menge { get; set; }
        [DataMember] public int lsbp_menge_offen { get; set; }
        [DataMember] public short lsbp_status { get; set; }
        [DataMember] public DateTime? lsbp_budat { get; set; }
        [DataMember] public short BkorBuchart { get; set; }
    }
}
