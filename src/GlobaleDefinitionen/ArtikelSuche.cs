/*
 * Flat search-result row that takes columns from several tables by their prefixes (agru, aaus,
 * grps, attr); unlike most types here, it does not derive from AbbildungBasis.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein gefundener Artikel: Grunddaten (agru), Ausfuehrung (aaus) und Vedes-Nummer (attr).</summary>
    [DataContract]
    public class ArtikelSuche
    {
        [DataMember] public int agru_key_agru { get; set; }
        [DataMember] public string agru_anr { get; set; }
        [DataMember] public int agru_matchcode { get; set; }
        /// <summary>
        /// aaus_key_aaus and grps_pos_ref are ints here, although other types hold the aaus key and
        /// pos_ref as bytes.
        /// </summary>
        [DataMember] public int aaus_key_aaus { get; set; }
        [DataMember] public string agru_gg { get; set; }
        [DataMember] public string agru_libez { get; set; }
        [DataMember] public int grps_pos_ref { get; set; }
        [DataMember] public string grps_groesse { get; set; }
        [DataMember] public string aaus_bild_name { get; set; }
        [DataMember] public string attr_vedes_lieferantenanr { get; set; }
    }
}
