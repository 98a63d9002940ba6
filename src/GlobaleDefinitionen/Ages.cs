/*
 * Data contract for one ages row: mandant and a numeric code.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Artikelgeschlecht (Tabelle ages).</summary>
    [DataContract]
    public class Ages : AbbildungBasis
    {
        [DataMember] public short ages_mandant { get; set; }
        [DataMember] public int ages_geschlecht { get; set; }
    }
}
