/*
 * Maps a row of table guts, one voucher. It carries its key, number, branch and till, amounts
 * created and redeemed, status and type codes, and optional dates for creation, validity, sale and
 * blocking. Key is the integer guts_key_guts rendered as text.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Gutschein (Tabelle guts), etwa die Gutschrift einer Kundenretoure.</summary>
    [DataContract]
    public class Guts : AbbildungBasis
    {
        [DataMember] public short guts_mandant { get; set; }
        [DataMember] public int guts_key_guts { get; set; }
        [DataMember] public int guts_key_guta { get; set; }
        [DataMember] public string guts_nummer { get; set; }
        [DataMember] public int guts_key_fili { get; set; }
        [DataMember] public byte guts_kasse { get; set; }
        /// <summary>
        /// Status and type are plain byte codes from 0 to 255, with no enum defined here.
        /// </summary>
        [DataMember] public byte guts_status { get; set; }
        [DataMember] public DateTime? guts_erzeugt { get; set; }
        [DataMember] public DateTime? guts_gueltig_von { get; set; }
        [DataMember] public decimal guts_betrag_erstellt { get; set; }
        /// <summary>
        /// Kept apart from guts_betrag_erstellt; both start at 0.
        /// </summary>
        [DataMember] public decimal guts_betrag_eingeloest { get; set; }
        [DataMember] public bool guts_fuer_verkauf { get; set; }
        [DataMember] public short guts_erzeugt_von { get; set; }
        [DataMember] public short guts_editor { get; set; }
        [DataMember] public DateTime? guts_editdat { get; set; }
        [DataMember] public bool guts_mwst { get; set; }
        [DataMember] public DateTime? guts_verkauft { get; set; }
        [DataMember] public byte guts_gutscheintyp { get; set; }
        [DataMember] public DateTime? guts_gesperrt { get; set; }
        /// <summary>
        /// Nullable, like guts_gesperrt, so an unblocked voucher carries no value in either field.
        /// </summary>
        [DataMember] public short? guts_gesperrt_von { get; set; }
        [DataMember] public byte? guts_aktion { get; set; }

        public override string Key
        {
            // The numeric key as text; guts_nummer is a separate string field.
            get { return guts_key_guts.ToString(); }
        }
    }
}
