/*
 * Flat data contract mirroring one arek row, keyed by arek_mandant, arek_key_agru, arek_key_aaus,
 * arek_pos_ref and arek_ab, with no logic of its own.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Einkaufspreis einer Groesse ab einem Datum (Tabelle arek).</summary>
    [DataContract]
    public class Arek : AbbildungBasis
    {
        [DataMember] public short arek_mandant { get; set; }
        [DataMember] public int arek_key_agru { get; set; }
        [DataMember] public byte arek_key_aaus { get; set; }
        [DataMember] public byte arek_pos_ref { get; set; }
        /// <summary>
        /// arek_ab is not nullable, so an instance whose date was never set carries
        /// DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime arek_ab { get; set; }
        /// <summary>
        /// The nullable price fields keep a missing value apart from zero, while arek_kosten and
        /// arek_rabatt are plain decimals that default to 0.
        /// </summary>
        [DataMember] public decimal? arek_brutto { get; set; }
        [DataMember] public decimal? arek_netto { get; set; }
        [DataMember] public decimal? arek_ek_lief { get; set; }
        [DataMember] public string arek_ek_waer { get; set; }
        [DataMember] public decimal? arek_kurs { get; set; }
        [DataMember] public decimal arek_kosten { get; set; }
        [DataMember] public decimal arek_rabatt { get; set; }
        [DataMember] public bool arek_aktiv { get; set; }
        [DataMember] public short arek_editor { get; set; }
        [DataMember] public DateTime? arek_editdat { get; set; }
    }
}
