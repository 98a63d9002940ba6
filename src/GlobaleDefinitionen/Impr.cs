/*
 * Maps one impr row as a data contract. Every column is a DataMember, so the whole row is sent
 * over WCF.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Meldung des Schnittstellenprotokolls (Tabelle impr).</summary>
    [DataContract]
    public class Impr : AbbildungBasis
    {
        [DataMember] public int impr_key_impr { get; set; }
        [DataMember] public int impr_key_fili { get; set; }
        [DataMember] public byte impr_kasse { get; set; }
        [DataMember] public byte impr_type { get; set; }
        [DataMember] public string impr_status { get; set; }
        [DataMember] public string impr_key_table { get; set; }
        [DataMember] public string impr_tabelle { get; set; }
        [DataMember] public string impr_text { get; set; }
        [DataMember] public int impr_eximp_nr { get; set; }
        /// <summary>
        /// impr_datum is a non-nullable DateTime, so an unset value arrives as DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime impr_datum { get; set; }
        /// <summary>
        /// impr_bearbeitet is a byte rather than a bool, so it can hold more than two states.
        /// </summary>
        [DataMember] public byte impr_bearbeitet { get; set; }
        [DataMember] public string impr_xml { get; set; }
    }
}
