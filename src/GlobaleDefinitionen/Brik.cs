/*
 * Holds one imported Standardbridge file as a serializable object: its name, status byte, editor
 * stamp, and a block of counts and stock sums over its brie rows. These are plain stored fields
 * with no logic here, so they match the rows only as of the last time they were written.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine importierte Standardbridge-Datei (Tabelle brik): ihr Name, ihr Importstand (<see cref="ImportStatus"/>) und die
    /// Auswertung ihrer Zeilen (brie), die AutoBridgeMapper.AktualisiereBrik berechnet.
    /// </summary>
    [DataContract]
    public class Brik : AbbildungBasis
    {
        [DataMember] public int brik_key_brik { get; set; }
        [DataMember] public short brik_mandant { get; set; }
        [DataMember] public string brik_dateiname { get; set; }
        /// <summary>
        /// A byte like brie_importstatus; both hold ImportStatus values.
        /// </summary>
        [DataMember] public byte brik_importstatus { get; set; }
        /// <summary>
        /// An int, so a short user number from Benu fits without loss.
        /// </summary>
        [DataMember] public int brik_editor { get; set; }
        [DataMember] public DateTime? brik_editdat { get; set; }
        [DataMember] public int brik_anzahl_artikel { get; set; }
        [DataMember] public int brik_anzahl_artikel_plus_groesse { get; set; }
        [DataMember] public int brik_anzahl_bilder { get; set; }
        [DataMember] public int brik_anzahl_datensaetze { get; set; }
        [DataMember] public int brik_anzahl_hersteller { get; set; }
        /// <summary>
        /// The five stock sums correspond by name to brie_bestand and the brie price columns
        /// ek_brutto, ek_netto, vk_redu and vk_soll. All are non-nullable decimals, so an empty
        /// file reads as 0.
        /// </summary>
        [DataMember] public decimal brik_bestand_ek_brutto_wert { get; set; }
        [DataMember] public decimal brik_bestand_ek_netto_wert { get; set; }
        [DataMember] public decimal brik_bestand_menge { get; set; }
        [DataMember] public decimal brik_bestand_vk_redu_wert { get; set; }
        [DataMember] public decimal brik_bestand_vk_soll_wert { get; set; }
        /// <summary>
        /// The error and missing-value counters are ints that default to 0.
        /// </summary>
        [DataMember] public int brik_anzahl_fehlerhafte_gtins { get; set; }
        [DataMember] public int brik_anzahl_fehlerhafte_positionen { get; set; }
        [DataMember] public int brik_anzahl_ohne_ek_brutto { get; set; }
        [DataMember] public int brik_anzahl_ohne_groesse { get; set; }
        [DataMember] public int brik_anzahl_ohne_hersteller { get; set; }
        [DataMember] public int brik_anzahl_ohne_saison { get; set; }
        [DataMember] public int brik_anzahl_ohne_vk_soll { get; set; }
        [DataMember] public int brik_anzahl_ohne_wg { get; set; }
        [DataMember] public int brik_anzahl_bereits_erstellte_artikel { get; set; }

        /// <summary>
        /// Read-only and without a DataMember attribute, so the serializer skips it; it only
        /// returns brik_mandant.
        /// </summary>
        public short Mandant
        {
            get { return brik_mandant; }
        }
    }
}
