/*
 * Maps a row of table grps: one size of a size run, ordered by its position reference.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse eines Groessengangs (Tabelle grps).</summary>
    [DataContract]
    public class Grps : AbbildungBasis
    {
        [DataMember] public short grps_mandant { get; set; }
        [DataMember] public string grps_gg { get; set; }
        /// <summary>
        /// A byte, so a size run holds positions 0 to 255 at most.
        /// </summary>
        [DataMember] public byte grps_pos_ref { get; set; }
        [DataMember] public string grps_groesse { get; set; }
        [DataMember] public string grps_druck { get; set; }
    }
}
