/*
 * Three flags choose the printouts and Enabled is a fourth; all default to false.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Was zu einer Buchung gedruckt wird.</summary>
    [DataContract]
    public class DruckVorgabe
    {
        [DataMember] public bool Karteikarte { get; set; }
        [DataMember] public bool Lieferschein { get; set; }
        [DataMember] public bool Etikett { get; set; }
        [DataMember] public bool Enabled { get; set; }
    }
}
