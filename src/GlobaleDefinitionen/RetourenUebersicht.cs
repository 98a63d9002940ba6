/*
 * Flattens one return position with its article, variant, brand, season and supplier texts into a
 * single serializable row for the returns overview. The rvwp key fields identify the position,
 * while the agru, aaus, trmk, sais and lief fields are display copies carried alongside. Key
 * exposes the position key as a string, the form AbbildungBasis declares.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Zeile der Retourenuebersicht: die Retourenposition (rvwp) mit Artikel, Ausfuehrung und Lieferant.</summary>
    [DataContract]
    public class RetourenUebersicht : AbbildungBasis
    {
        [DataMember] public short rvwp_mandant { get; set; }
        [DataMember] public int rvwp_key_rvwp { get; set; }
        [DataMember] public int rvwp_key_agru { get; set; }
        [DataMember] public short rvwp_key_aaus { get; set; }
        [DataMember] public int rvwp_key_lief { get; set; }
        [DataMember] public int rvwp_key_kund { get; set; }
        [DataMember] public decimal rvwp_menge { get; set; }
        [DataMember] public string rvwp_retourennummer { get; set; }
        /// <summary>
        /// Holds a StatusLieferantEnum value as a byte, e.g. 9 for Erledigt; from 8 (Ohne) upward
        /// the position no longer counts as open.
        /// </summary>
        [DataMember] public byte rvwp_retourenart { get; set; }
        [DataMember] public byte rvwp_status_lieferant { get; set; }
        [DataMember] public byte rvwp_status_kunde { get; set; }
        [DataMember] public decimal rvwp_gutschriftswert { get; set; }
        [DataMember] public DateTime? rvwp_anlagedatum { get; set; }
        [DataMember] public string agru_anr { get; set; }
        [DataMember] public string agru_bez { get; set; }
        [DataMember] public string agru_warengrp { get; set; }
        [DataMember] public string agru_limod { get; set; }
        [DataMember] public string aaus_farbe { get; set; }
        [DataMember] public string aaus_bild_name { get; set; }
        [DataMember] public string trmk_trademark { get; set; }
        [DataMember] public string sais_bez { get; set; }
        [DataMember] public string lief_kurz { get; set; }

        /// <summary>
        /// For example, rvwp_key_rvwp 1234 gives Key "1234"; no other key field plays a part.
        /// </summary>
        public override string Key
        {
            get { return rvwp_key_rvwp.ToString(); }
        }
    }
}
