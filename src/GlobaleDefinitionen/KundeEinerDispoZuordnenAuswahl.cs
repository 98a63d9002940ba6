/*
 * Carries one stored customer assignment together with the article number, name, size and both
 * price fields, as a serializable DataContract.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine gespeicherte Kundenzuordnung (diku) mit Artikel, Groesse und aktuellem Verkaufspreis, aus der die Kundenauftragsposition wird.</summary>
    [DataContract]
    public class KundeEinerDispoZuordnenAuswahl
    {
        [DataMember] public int diku_key_diku { get; set; }
        [DataMember] public int diku_key_kund { get; set; }
        [DataMember] public int diku_key_fili { get; set; }
        [DataMember] public int diku_key_agru { get; set; }
        /// <summary>
        /// Byte fields, so diku_key_aaus and diku_pos_ref each range from 0 to 255.
        /// </summary>
        [DataMember] public byte diku_key_aaus { get; set; }
        [DataMember] public byte diku_pos_ref { get; set; }
        /// <summary>
        /// The quantity is a whole number (int), unlike the decimal quantities in the bkor sums.
        /// </summary>
        [DataMember] public int diku_menge { get; set; }
        [DataMember] public string agru_anr { get; set; }
        [DataMember] public string agru_bez { get; set; }
        [DataMember] public string grps_groesse { get; set; }
        /// <summary>
        /// Carries arvk_vk_soll and arvk_vk_akt side by side as decimals; both read 0 when unset.
        /// </summary>
        [DataMember] public decimal arvk_vk_soll { get; set; }
        [DataMember] public decimal arvk_vk_akt { get; set; }
    }
}
