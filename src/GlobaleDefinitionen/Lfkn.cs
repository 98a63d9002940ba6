/*
 * Carries a branch's customer number at a supplier, keyed by mandant, supplier key and branch key,
 * as a serializable DataContract.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Kundennummer einer Filiale beim Lieferanten (Tabelle lfkn).</summary>
    [DataContract]
    public class Lfkn : AbbildungBasis
    {
        [DataMember] public short lfkn_mandant { get; set; }
        [DataMember] public int lfkn_key_lief { get; set; }
        [DataMember] public int lfkn_key_fili { get; set; }
        /// <summary>
        /// A string, so leading zeros and letters in the customer number are kept.
        /// </summary>
        [DataMember] public string lfkn_kundennummer { get; set; }
    }
}
