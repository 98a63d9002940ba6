/*
 * Data contract for a stock row; the quantity columns are decimals, and Key and Bezeichnung stay
 * the base class's empty strings.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Bestand eines Artikels je Filiale und Groesse (Tabelle abes); Schluessel: Mandant, Filiale, Artikel, Ausfuehrung, Groesse.</summary>
    [DataContract]
    public class Abes : AbbildungBasis
    {
        [DataMember] public short abes_mandant { get; set; }
        [DataMember] public int abes_key_fili { get; set; }
        [DataMember] public int abes_key_agru { get; set; }
        [DataMember] public byte abes_key_aaus { get; set; }
        /// <summary>
        /// Together with mandant, branch, article and variant, this byte is the size part of the
        /// key.
        /// </summary>
        [DataMember] public byte abes_pos_ref { get; set; }
        [DataMember] public decimal abes_m_dispo { get; set; }
        [DataMember] public decimal abes_m_bestand { get; set; }
        [DataMember] public decimal abes_m_verkauft { get; set; }
        [DataMember] public decimal abes_m_leihgabe { get; set; }
        [DataMember] public decimal abes_m_transfer { get; set; }
        [DataMember] public decimal abes_m_reserviert { get; set; }
        /// <summary>
        /// Minimum and maximum stock are nullable; null means no limit is stored.
        /// </summary>
        [DataMember] public decimal? abes_min_best { get; set; }
        [DataMember] public decimal? abes_max_best { get; set; }
        [DataMember] public DateTime? abes_editdat { get; set; }
        [DataMember] public DateTime? abes_editdat_nos { get; set; }
    }
}
