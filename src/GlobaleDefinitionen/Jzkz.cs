/*
 * Maps one jzkz row as a data contract: a byte code with its description, per mandant.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Jahreszeitenkennzeichen (Tabelle jzkz).</summary>
    [DataContract]
    public class Jzkz : AbbildungBasis
    {
        [DataMember] public short jzkz_mandant { get; set; }
        [DataMember] public byte jzkz_jzkz { get; set; }
        [DataMember] public string jzkz_bez { get; set; }
    }
}
