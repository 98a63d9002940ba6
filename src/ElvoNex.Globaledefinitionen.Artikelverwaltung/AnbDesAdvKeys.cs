/*
 * Data contract carrying two integer keys; both are 0 until they are assigned.
 */
using System.Runtime.Serialization;

namespace ElvoNex.Globaledefinitionen.Artikelverwaltung
{
    /// <summary>Eine Position (dadp) einer Lieferavis (dadk).</summary>
    [DataContract]
    public class AnbDesAdvKeys
    {
        [DataMember] public int KeyDadk { get; set; }
        [DataMember] public int KeyDadp { get; set; }
    }
}
