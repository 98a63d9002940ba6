/*
 * Extends the pmap position with columns read from joined tables, so one object carries both the
 * inherited pmap columns and the list columns; because Pmap declares it as a known type, a member
 * typed Pmap can carry it through data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Zeile der Artikelliste einer Preismodul-Aktion: die Position (pmap) mit den Artikel-, Preis- und Bestandsdaten,
    /// aus denen sie gewaehlt wird (agru, aaus, arek, arvk, abes, akpo, lief, trmk, grps, sais) und ihren Kennzahlen.
    /// </summary>
    [DataContract]
    public class PreismodulArtikel : Pmap
    {
        /// <summary>
        /// agru_matchcode is an int, while the other article fields are strings.
        /// </summary>
        [DataMember] public string agru_anr { get; set; }
        [DataMember] public string agru_bez { get; set; }
        [DataMember] public string agru_warengrp { get; set; }
        [DataMember] public string agru_libez { get; set; }
        [DataMember] public int agru_matchcode { get; set; }
        [DataMember] public string agru_branche { get; set; }
        [DataMember] public string agru_erlebnis { get; set; }
        [DataMember] public string agru_risiko { get; set; }
        [DataMember] public string agru_memo { get; set; }

        /// <summary>
        /// The goods-receipt date is nullable, and the variant attributes are codes held as
        /// strings.
        /// </summary>
        [DataMember] public DateTime? aaus_war_eing_dat { get; set; }
        [DataMember] public string aaus_lianr { get; set; }
        [DataMember] public string aaus_farbe { get; set; }
        [DataMember] public string aaus_form { get; set; }
        [DataMember] public string aaus_futter { get; set; }
        [DataMember] public string aaus_lagerplatz { get; set; }
        [DataMember] public string aaus_matr { get; set; }
        [DataMember] public string aaus_absa { get; set; }
        [DataMember] public string aaus_sohle { get; set; }
        [DataMember] public string aaus_weite { get; set; }
        [DataMember] public string aaus_bild_name { get; set; }

        [DataMember] public string arek_ek_waer { get; set; }
        /// <summary>
        /// Purchase price values are decimals; the currency code sits in arek_ek_waer as text.
        /// </summary>
        [DataMember] public decimal arek_ek_lief { get; set; }
        [DataMember] public decimal arek_kurs { get; set; }
        [DataMember] public decimal arek_netto { get; set; }
        [DataMember] public decimal arek_brutto { get; set; }

        /// <summary>
        /// arvk_key_fili and arvk_pos_ref belong to the sales price row that was read, separate
        /// from the inherited pmap_key_fili and pmap_pos_ref of the position itself; nothing here
        /// keeps them equal.
        /// </summary>
        [DataMember] public int arvk_key_fili { get; set; }
        [DataMember] public short arvk_pos_ref { get; set; }
        [DataMember] public decimal arvk_vk_soll { get; set; }
        [DataMember] public decimal arvk_vk_mond { get; set; }
        [DataMember] public decimal arvk_vk_akt { get; set; }
        [DataMember] public decimal arvk_aufs { get; set; }
        [DataMember] public decimal arvk_vk_redu { get; set; }
        [DataMember] public decimal arvk_fili { get; set; }

        /// <summary>
        /// Stock movement figures are decimals, while abes_m_bestand and the summary bestand are
        /// ints.
        /// </summary>
        [DataMember] public decimal abes_m_verkauft { get; set; }
        [DataMember] public decimal abes_m_leihgabe { get; set; }
        [DataMember] public decimal abes_m_transfer { get; set; }
        [DataMember] public short abes_pos_ref { get; set; }
        [DataMember] public int abes_key_fili { get; set; }
        [DataMember] public int abes_m_bestand { get; set; }
        [DataMember] public decimal abes_fili { get; set; }

        /// <summary>
        /// abverkaufsquote is stored as delivered; this class computes no key figure.
        /// </summary>
        [DataMember] public decimal abverkaufsquote { get; set; }
        [DataMember] public string akpo_lieferant { get; set; }
        [DataMember] public bool akpo_ScanBox { get; set; }
        [DataMember] public DateTime? akpo_weggefallen_am { get; set; }
        [DataMember] public string lief_kurz { get; set; }

        [DataMember] public string trmk_trademark { get; set; }
        [DataMember] public string trmk_bez { get; set; }
        [DataMember] public string grps_groesse { get; set; }
        [DataMember] public string grps_druck { get; set; }
        [DataMember] public string sais_bez { get; set; }

        /// <summary>
        /// bestand, dispo and manuell are plain values with no link to the abes fields in this
        /// class.
        /// </summary>
        [DataMember] public int bestand { get; set; }
        [DataMember] public int dispo { get; set; }
        [DataMember] public bool manuell { get; set; }

        /// <summary>
        /// profitability and its three value fields are carried as given; nothing here derives
        /// profitability from prof_ekwert or prof_vkwert.
        /// </summary>
        [DataMember] public decimal profitability { get; set; }
        [DataMember] public decimal prof_btekwert { get; set; }
        [DataMember] public decimal prof_ekwert { get; set; }
        [DataMember] public decimal prof_vkwert { get; set; }
    }
}
