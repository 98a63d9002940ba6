/*
 * Data contract for an article's base row. Its numeric key agru_key_agru is the value that the
 * variant, stock, EAN and other rows refer to through their own key_agru fields, while Key returns
 * the article number agru_anr. Bezeichnung is not overridden, so it stays empty even though
 * agru_bez exists.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Grunddaten eines Artikels (Tabelle agru).</summary>
    [DataContract]
    public class Agru : AbbildungBasis
    {
        [DataMember] public short agru_mandant { get; set; }
        /// <summary>
        /// Numeric key referenced by the other article tables.
        /// </summary>
        [DataMember] public int agru_key_agru { get; set; }
        [DataMember] public string agru_anr { get; set; }
        [DataMember] public string agru_warengrp { get; set; }
        [DataMember] public short agru_key_saison { get; set; }
        /// <summary>
        /// Mandatory supplier; agru_key_lief_bevorzugt below is a separate, nullable supplier key.
        /// </summary>
        [DataMember] public int agru_key_lief { get; set; }
        [DataMember] public string agru_gg { get; set; }
        [DataMember] public string agru_branche { get; set; }
        [DataMember] public string agru_erlebnis { get; set; }
        [DataMember] public string agru_fkat { get; set; }
        [DataMember] public string agru_ferl { get; set; }
        [DataMember] public string agru_fhpt { get; set; }
        [DataMember] public string agru_funt { get; set; }
        /// <summary>
        /// Nullable; null means no deletion date is set.
        /// </summary>
        [DataMember] public DateTime? agru_deldat { get; set; }
        [DataMember] public DateTime? agru_editdat { get; set; }
        [DataMember] public int agru_matchcode { get; set; }
        [DataMember] public string agru_fedas { get; set; }
        [DataMember] public bool agru_edi_artikel { get; set; }
        [DataMember] public DateTime? agru_anlagedatum { get; set; }
        [DataMember] public short agru_editor { get; set; }
        [DataMember] public byte? agru_key_gebe { get; set; }
        /// <summary>
        /// A byte-sized season value beside the short agru_key_saison and the text agru_saisbez.
        /// </summary>
        [DataMember] public byte agru_sais_saison { get; set; }
        [DataMember] public byte? agru_jzkz { get; set; }
        [DataMember] public bool agru_schaufensterartikel { get; set; }
        [DataMember] public string agru_saisbez { get; set; }
        [DataMember] public string agru_bez { get; set; }
        [DataMember] public short agru_key_mwkz { get; set; }
        [DataMember] public string agru_limod { get; set; }
        [DataMember] public string agru_libez { get; set; }
        [DataMember] public string agru_memo { get; set; }
        [DataMember] public string agru_ettyp { get; set; }
        [DataMember] public string agru_trademark { get; set; }
        [DataMember] public string agru_risiko { get; set; }
        [DataMember] public short? agru_valuta { get; set; }
        [DataMember] public string agru_ursprungsland { get; set; }
        [DataMember] public int? agru_key_lief_bevorzugt { get; set; }

        public override string Key
        {
            // Null when no article number is set, unlike the base class's empty string.
            get { return agru_anr; }
        }
    }
}
