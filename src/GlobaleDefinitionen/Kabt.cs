/*
 * Carries one receipt row's mandant, branch, register, kast key and receipt number as a
 * serializable DataContract derived from AbbildungBasis.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Kassenbon (Tabelle kabt).</summary>
    [DataContract]
    public class Kabt : AbbildungBasis
    {
        [DataMember] public short kabt_mandant { get; set; }
        [DataMember] public int kabt_key_fili { get; set; }
        /// <summary>
        /// A byte, so register numbers range from 0 to 255.
        /// </summary>
        [DataMember] public byte kabt_kasse { get; set; }
        [DataMember] public int kabt_key_kast { get; set; }
        [DataMember] public int kabt_bonnr { get; set; }
    }
}
