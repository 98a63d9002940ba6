/*
 * Maps the NOS supplier assignment of an article variant, keyed by client, article and variant,
 * with an editor and edit-date stamp.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>NOS-Lieferant eines Artikels (Tabelle nosl): je Mandant, Artikel und Ausfuehrung ein Lieferant.</summary>
    [DataContract]
    public class Nosl : AbbildungBasis
    {
        [DataMember] public short nosl_mandant { get; set; }
        [DataMember] public int nosl_key_agru { get; set; }
        [DataMember] public byte nosl_key_aaus { get; set; }
        /// <summary>
        /// NosmArtikel has a field with the same name, and ErmittleKeyLiefFuerBuchung uses it only
        /// when it is above 0. Otherwise that method falls back to the manufacturer's supplier.
        /// </summary>
        [DataMember] public int nosl_key_lief { get; set; }
        [DataMember] public bool nosl_ohne_startvorgang { get; set; }
        [DataMember] public short nosl_editor { get; set; }
        [DataMember] public DateTime? nosl_editdat { get; set; }
    }
}
