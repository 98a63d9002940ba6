/*
 * Carries a distribution key row with only client and vert_key_vert; Vlog records changes between
 * such keys.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Verteilung (Verteilschluessel), Schluessel vert_key_vert.</summary>
    [DataContract]
    public class Vert : AbbildungBasis
    {
        [DataMember] public short vert_mandant { get; set; }
        [DataMember] public int vert_key_vert { get; set; }
    }
}
