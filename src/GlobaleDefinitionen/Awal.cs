/*
 * Flat data contract mirroring one awal row, keyed by filiale, kasse, kast key, bon number and bon
 * position, with no logic of its own.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Auswahl (Ansichtssendung) einer Kasse: ein ausgegebener Bonartikel bis zu seiner Rueckgabe (Tabelle awal).</summary>
    [DataContract]
    public class Awal : AbbildungBasis
    {
        [DataMember] public short awal_mandant { get; set; }
        [DataMember] public int awal_key_fili { get; set; }
        [DataMember] public byte awal_kasse { get; set; }
        [DataMember] public int awal_key_kast { get; set; }
        [DataMember] public int awal_bonnr { get; set; }
        [DataMember] public int awal_bonpos { get; set; }
        [DataMember] public int awal_key_agru { get; set; }
        /// <summary>
        /// awal_key_aaus and awal_pos_ref are nullable here, unlike the same keys in most other
        /// types in this namespace.
        /// </summary>
        [DataMember] public byte? awal_key_aaus { get; set; }
        [DataMember] public byte? awal_pos_ref { get; set; }
        /// <summary>
        /// awal_menge and awal_menge_offen are decimals, while AuswahlPosition carries Menge and
        /// OffeneMenge as ints.
        /// </summary>
        [DataMember] public decimal awal_menge { get; set; }
        [DataMember] public decimal awal_menge_offen { get; set; }
        /// <summary>
        /// awal_offen is a nullable bool, so it has three states: true, false and unset.
        /// </summary>
        [DataMember] public bool? awal_offen { get; set; }
        [DataMember] public decimal awal_vk_akt { get; set; }
        [DataMember] public decimal awal_vk_soll { get; set; }
        [DataMember] public DateTime? awal_ausgabe_datum { get; set; }
        [DataMember] public DateTime? awal_rueckgabe_datum { get; set; }
        [DataMember] public string awal_belegnummer { get; set; }
    }
}
