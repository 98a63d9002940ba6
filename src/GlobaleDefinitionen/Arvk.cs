/*
 * Flat data contract mirroring one arvk row; Artikelpreise.ErmittleArtikelpreisFuer matches on
 * arvk_key_fili, arvk_pos_ref and arvk_ab to choose a price.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Verkaufspreis einer Groesse in einer Filiale ab einem Datum (Tabelle arvk; Filiale 0: alle).</summary>
    [DataContract]
    public class Arvk : AbbildungBasis
    {
        [DataMember] public short arvk_mandant { get; set; }
        /// <summary>
        /// A value of 0 here, and also in arvk_pos_ref, marks a fallback row that
        /// ErmittleArtikelpreisFuer tries only after the exact filiale and size match fails.
        /// </summary>
        [DataMember] public int arvk_key_fili { get; set; }
        [DataMember] public int arvk_key_agru { get; set; }
        [DataMember] public byte arvk_key_aaus { get; set; }
        [DataMember] public byte arvk_pos_ref { get; set; }
        /// <summary>
        /// Within each matching stage the lookup keeps the row with the latest arvk_ab; of two rows
        /// for the same filiale and size, the later one wins.
        /// </summary>
        [DataMember] public DateTime arvk_ab { get; set; }
        [DataMember] public decimal? arvk_vk_soll { get; set; }
        [DataMember] public decimal arvk_vk_akt { get; set; }
        [DataMember] public decimal arvk_vk_redu { get; set; }
        [DataMember] public decimal arvk_vk_auswert { get; set; }
        [DataMember] public decimal? arvk_mond { get; set; }
        [DataMember] public decimal arvk_aufs { get; set; }
        [DataMember] public short arvk_aktion { get; set; }
        [DataMember] public int arvk_key_prlp { get; set; }
        [DataMember] public string arvk_prlg { get; set; }
        [DataMember] public bool arvk_aktiv { get; set; }
        [DataMember] public short arvk_editor { get; set; }
        [DataMember] public DateTime? arvk_editdat { get; set; }
    }
}
