/*
 * Carries a mandant's number and short name as a serializable DataContract.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Mandant (Tabelle mand).</summary>
    [DataContract]
    public class Mand : AbbildungBasis
    {
        [DataMember] public short mand_mandant { get; set; }
        [DataMember] public string mand_kurz { get; set; }
    }
}
