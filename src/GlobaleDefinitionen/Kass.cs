/*
 * Carries a register's mandant, branch key, register number and label as a serializable
 * DataContract.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Kasse einer Filiale (Tabelle kass).</summary>
    [DataContract]
    public class Kass : AbbildungBasis
    {
        [DataMember] public short kass_mandant { get; set; }
        [DataMember] public int kass_key_fili { get; set; }
        /// <summary>
        /// A byte, so register numbers range from 0 to 255.
        /// </summary>
        [DataMember] public byte kass_kasse { get; set; }
        [DataMember] public string kass_bez { get; set; }
    }
}
