/*
 * Data-contract row of the kabp table: each column is one DataMember, and the Key required by
 * AbbildungBasis is built from the row's identifying columns.
 */
using System;
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Kundenbestellung
{
    /// <summary>Die Kassenbonposition (Tabelle kabp), zu der eine Kundenretoure erfasst wird.</summary>
    [DataContract]
    public class RvwKassenbonPosition : AbbildungBasis
    {
        [DataMember] public short kabp_mandant { get; set; }
        [DataMember] public int kabp_key_fili { get; set; }
        [DataMember] public int kabp_kasse { get; set; }
        [DataMember] public int kabp_key_kast { get; set; }
        [DataMember] public int kabp_bonnr { get; set; }
        [DataMember] public int kabp_bonpos { get; set; }
        [DataMember] public int kabp_key_agru { get; set; }
        [DataMember] public short kabp_key_aaus { get; set; }
        [DataMember] public byte kabp_pos_ref { get; set; }
        [DataMember] public decimal kabp_menge { get; set; }
        [DataMember] public decimal kabp_vk_akt { get; set; }
        [DataMember] public int kabp_key_pers { get; set; }
        [DataMember] public DateTime? kabp_editdat { get; set; }

        /// <summary>
        /// Key joins kabp_key_fili, kabp_kasse, kabp_key_kast, kabp_bonnr and kabp_bonpos with "/":
        /// the values 3, 1, 7, 42 and 2 give "3/1/7/42/2". Mandant, agru and aaus are not part of
        /// it, so rows that differ only there share a Key.
        /// </summary>
        public override string Key
        {
            get { return kabp_key_fili + "/" + kabp_kasse + "/" + kabp_key_kast + "/" + kabp_bonnr + "/" + kabp_bonpos; }
        }
    }
}
