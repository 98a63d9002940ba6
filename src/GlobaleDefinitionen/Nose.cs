/*
 * Maps a supplier's NOS setting row. The start date is required, while the end date is nullable,
 * so a setting can be stored without an end.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>NOS-Einstellung eines Lieferanten (Tabelle nose): aktiv von Start- bis Enddatum.</summary>
    [DataContract]
    public class Nose : AbbildungBasis
    {
        [DataMember] public short nose_mandant { get; set; }
        [DataMember] public int nose_key_lief { get; set; }
        [DataMember] public bool nose_aktiv { get; set; }
        [DataMember] public DateTime nose_start_datum { get; set; }
        [DataMember] public DateTime? nose_end_datum { get; set; }
    }
}
