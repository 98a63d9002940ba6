/*
 * Data contract for an EAN row linked to article, variant and size position; Key and Bezeichnung
 * stay empty.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine EAN einer Groesse (Tabelle aean); aean_ean13_bereinigt ist die EAN ohne fuehrende Nullen.</summary>
    [DataContract]
    public class Aean : AbbildungBasis
    {
        [DataMember] public short aean_mandant { get; set; }
        [DataMember] public int aean_key_agru { get; set; }
        [DataMember] public byte aean_key_aaus { get; set; }
        [DataMember] public byte aean_pos_ref { get; set; }
        [DataMember] public short aean_counter { get; set; }
        [DataMember] public string aean_ean13 { get; set; }
        /// <summary>
        /// The EAN with its leading zeros removed, e.g. "0012345678905" becomes "12345678905".
        /// </summary>
        [DataMember] public string aean_ean13_bereinigt { get; set; }
        /// <summary>
        /// Nullable: an EAN need not be linked to a supplier.
        /// </summary>
        [DataMember] public int? aean_key_lief { get; set; }
        [DataMember] public string aean_originalgroesse { get; set; }
        [DataMember] public DateTime? aean_editdat { get; set; }
        [DataMember] public string DruckGroesse { get; set; }
        [DataMember] public string EingabeGroesse { get; set; }
    }
}
