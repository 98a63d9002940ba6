/*
 * Maps one kabp receipt position row as a WCF data contract, and InbPosition extends it. The
 * position is placed by the same four values as the Kabk header plus kabp_bonpos. Nullable members
 * can be left unset, which is kept apart from zero, while the non-nullable ones read as zero,
 * false or DateTime.MinValue when never set.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Position eines Kassenbons (Tabelle kabp).</summary>
    [DataContract]
    public class Kabp : AbbildungBasis
    {
        [DataMember] public short kabp_mandant { get; set; }
        /// <summary>
        /// kabp_key_fili, kabp_kasse, kabp_key_kast and kabp_bonnr carry the same values as the
        /// Kabk header, and kabp_bonpos adds the place within that receipt.
        /// </summary>
        [DataMember] public int kabp_key_fili { get; set; }
        [DataMember] public byte kabp_kasse { get; set; }
        [DataMember] public int kabp_key_kast { get; set; }
        [DataMember] public int kabp_bonnr { get; set; }
        [DataMember] public int kabp_bonpos { get; set; }
        [DataMember] public byte? kabp_posart { get; set; }
        [DataMember] public byte kabp_status { get; set; }
        /// <summary>
        /// kabp_editdat is non-nullable and reads as DateTime.MinValue if unset, while
        /// kabp_datumbis below is nullable.
        /// </summary>
        [DataMember] public DateTime kabp_editdat { get; set; }
        [DataMember] public short kabp_editor { get; set; }
        [DataMember] public int kabp_key_pers { get; set; }
        /// <summary>
        /// kabp_key_agru, kabp_key_aaus and kabp_pos_ref are all nullable, so a position can carry
        /// none of them.
        /// </summary>
        [DataMember] public int? kabp_key_agru { get; set; }
        [DataMember] public byte? kabp_key_aaus { get; set; }
        [DataMember] public byte? kabp_pos_ref { get; set; }
        [DataMember] public string kabp_agru_prae { get; set; }
        [DataMember] public decimal? kabp_agru_prwert { get; set; }
        [DataMember] public string kabp_anr { get; set; }
        [DataMember] public string kabp_eingabe { get; set; }
        [DataMember] public string kabp_bezeichnung { get; set; }
        [DataMember] public string kabp_groesse { get; set; }
        [DataMember] public string kabp_warengrp { get; set; }
        [DataMember] public string kabp_memo1 { get; set; }
        [DataMember] public string kabp_memo2 { get; set; }
        [DataMember] public int? kabp_menge { get; set; }
        /// <summary>
        /// kabp_vk_soll is the only nullable price here. The _hauswaer columns repeat akt, soll and
        /// ist as separate values.
        /// </summary>
        [DataMember] public decimal kabp_vk_akt { get; set; }
        [DataMember] public decimal? kabp_vk_soll { get; set; }
        [DataMember] public decimal kabp_vk_ist { get; set; }
        [DataMember] public decimal kabp_vk_vksoll { get; set; }
        [DataMember] public decimal kabp_vkakt_hauswaer { get; set; }
        [DataMember] public decimal kabp_vksoll_hauswaer { get; set; }
        [DataMember] public decimal kabp_vkist_hauswaer { get; set; }
        [DataMember] public decimal kabp_vkist_gesamt { get; set; }
        [DataMember] public decimal kabp_basispreis { get; set; }
        /// <summary>
        /// kabp_gesamt and kabp_mwst are nullable but kabp_mwst_betrag and kabp_mwst_gesamt are
        /// not, so unset totals read as null in the first pair and zero in the second.
        /// </summary>
        [DataMember] public decimal? kabp_gesamt { get; set; }
        [DataMember] public decimal? kabp_mwst { get; set; }
        [DataMember] public decimal kabp_mwst_betrag { get; set; }
        [DataMember] public decimal kabp_mwst_gesamt { get; set; }
        [DataMember] public short kabp_mwst_typ { get; set; }
        /// <summary>
        /// kabp_rabatt is text, and the amount is held separately in kabp_rabatt_betrag.
        /// </summary>
        [DataMember] public string kabp_rabatt { get; set; }
        [DataMember] public decimal kabp_rabatt_betrag { get; set; }
        [DataMember] public decimal kabp_rundung { get; set; }
        [DataMember] public decimal kabp_rundung_mwst { get; set; }
        [DataMember] public string kabp_redgru { get; set; }
        [DataMember] public string kabp_reklgru { get; set; }
        [DataMember] public short? kabp_fehler { get; set; }
        /// <summary>
        /// kabp_set is a nullable bool, unlike the flags after it, which are false when unset.
        /// </summary>
        [DataMember] public bool? kabp_set { get; set; }
        [DataMember] public bool kabp_gwv { get; set; }
        [DataMember] public bool kabp_hat_ersatz { get; set; }
        [DataMember] public bool kabp_direktbuchung { get; set; }
        [DataMember] public bool kabp_lagerretoure { get; set; }
        /// <summary>
        /// kabp_zugabe is a byte rather than a bool, so it can hold more than two values.
        /// </summary>
        [DataMember] public byte kabp_zugabe { get; set; }
        [DataMember] public DateTime? kabp_datumbis { get; set; }
        [DataMember] public string kabp_retourennummer { get; set; }
        /// <summary>
        /// kabp_tbst_was and kabp_tbst_wo are plain ints and read as zero when unset.
        /// </summary>
        [DataMember] public int kabp_tbst_was { get; set; }
        [DataMember] public int kabp_tbst_wo { get; set; }
        /// <summary>
        /// The five kabp_awal_ fields repeat the types of the position's own key fields as
        /// nullables, so all five can be left unset together.
        /// </summary>
        [DataMember] public int? kabp_awal_key_fili { get; set; }
        [DataMember] public byte? kabp_awal_kasse { get; set; }
        [DataMember] public int? kabp_awal_key_kast { get; set; }
        [DataMember] public int? kabp_awal_bonnr { get; set; }
        [DataMember] public int? kabp_awal_bonpos { get; set; }
    }
}
