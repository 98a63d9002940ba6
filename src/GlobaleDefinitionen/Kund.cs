/*
 * Carries a customer's mandant, key, number and short name as a serializable DataContract.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Kunde (Tabelle kund).</summary>
    [DataContract]
    public class Kund : AbbildungBasis
    {
        [DataMember] public short kund_mandant { get; set; }
        [DataMember] public int kund_key_kund { get; set; }
        /// <summary>
        /// The customer number is a decimal, kept apart from the int key kund_key_kund.
        /// </summary>
        [DataMember] public decimal kund_kund { get; set; }
        [DataMember] public string kund_kurz { get; set; }
    }
}
