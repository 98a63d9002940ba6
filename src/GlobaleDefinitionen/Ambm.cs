/*
 * Data contract for the minimum order quantity of one article variant at one supplier, stored as
 * an int; Key and Bezeichnung stay empty.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Mindestbestellmenge einer Ausfuehrung bei einem Lieferanten (Tabelle ambm).</summary>
    [DataContract]
    public class Ambm : AbbildungBasis
    {
        [DataMember] public short ambm_mandant { get; set; }
        [DataMember] public int ambm_key_agru { get; set; }
        [DataMember] public byte ambm_key_aaus { get; set; }
        [DataMember] public int ambm_key_lief { get; set; }
        [DataMember] public int ambm_mindest_menge { get; set; }
        [DataMember] public short ambm_editor { get; set; }
        [DataMember] public DateTime? ambm_editdat { get; set; }
        [DataMember] public DateTime? ambm_anlagedatum { get; set; }
    }
}
