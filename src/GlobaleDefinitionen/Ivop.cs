/*
 * Maps one ivop row with the file key, invoice key and its own key, plus size reference, quantity
 * and status.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Position (Tabelle ivop) einer Lieferantenrechnung: eine Groesse (ivop_pos_ref) eines Artikels (ivop_key_agru).</summary>
    [DataContract]
    public class Ivop : AbbildungBasis
    {
        [DataMember] public int ivop_key_ivod { get; set; }
        [DataMember] public short ivop_key_ivok { get; set; }
        [DataMember] public int ivop_key_ivop { get; set; }
        /// <summary>
        /// ivop_key_agru is nullable, so a position can exist without an article key, whereas
        /// InvRechnungsposition.KeyAgru is a plain int.
        /// </summary>
        [DataMember] public int? ivop_key_agru { get; set; }
        /// <summary>
        /// ivop_pos_ref is a short here, while kabp_pos_ref is a byte.
        /// </summary>
        [DataMember] public short ivop_pos_ref { get; set; }
        [DataMember] public int ivop_menge { get; set; }
        [DataMember] public short ivop_status { get; set; }
    }
}
