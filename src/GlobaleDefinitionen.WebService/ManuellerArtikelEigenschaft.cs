using System.Runtime.Serialization;

namespace GlobaleDefinitionen.WebService
{
    /// <summary>Eine Eigenschaft eines manuellen Artikels: Typ ist der Name einer <see cref="Artikeleigenschaft"/>.</summary>
    [DataContract]
    public class ManuellerArtikelEigenschaft
    {
        /// <summary>
        /// Typ must match the name of an Artikeleigenschaft, and Wert holds its value as text.
        /// </summary>
        [DataMember] public string Typ { get; set; }
        [DataMember] public string Wert { get; set; }
    }
}
