/*
 * Maps a row of table etgr: one size of a label, ordered within its category and label name by
 * etgr_lfdnr.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse eines Etiketts (Tabelle etgr): Kategorie (US/UK/EU), Etikettbezeichnung, laufende Nummer und Groessentext.</summary>
    [DataContract]
    public class Etgr : AbbildungBasis
    {
        [DataMember] public short etgr_mandant { get; set; }
        [DataMember] public string etgr_kategorie { get; set; }
        [DataMember] public string etgr_bez { get; set; }
        /// <summary>
        /// Stored as byte, so the running number ranges from 0 to 255.
        /// </summary>
        [DataMember] public byte etgr_lfdnr { get; set; }
        [DataMember] public string etgr_groesse { get; set; }
        [DataMember] public short etgr_editor { get; set; }
        [DataMember] public DateTime? etgr_editdat { get; set; }
    }
}
