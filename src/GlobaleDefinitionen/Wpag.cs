/*
 * Serializable record of one wpag row made of plain DataMember properties; unlike Weit and Wgru it
 * overrides neither Key nor Bezeichnung.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Wareneingangsposition je Groesse (Tabelle wpag), Schluessel wpag_key_wpag.</summary>
    [DataContract]
    public class Wpag : AbbildungBasis
    {
        [DataMember] public short wpag_mandant { get; set; }
        [DataMember] public int wpag_key_wpag { get; set; }
        [DataMember] public int wpag_key_wkop { get; set; }
        [DataMember] public short wpag_key_wpar { get; set; }
        /// <summary>
        /// wpag_pos_ref is a byte, so it can only hold 0 to 255.
        /// </summary>
        [DataMember] public byte wpag_pos_ref { get; set; }
        [DataMember] public decimal wpag_menge { get; set; }
        /// <summary>
        /// wpag_key_vert and wpag_key_akez are nullable and stay null when a row carries no such
        /// key.
        /// </summary>
        [DataMember] public int? wpag_key_vert { get; set; }
        [DataMember] public int? wpag_key_akez { get; set; }
        [DataMember] public decimal wpag_ek_brutto { get; set; }
        [DataMember] public decimal wpag_ek_netto { get; set; }
    }
}
