using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Was ein Teil der Artikelnummer bedeutet: Eigenschaft, Wert, Bezeichnung und Schluessel des Stammsatzes.</summary>
    [DataContract]
    public class EigenschaftsInformation
    {
        [DataMember] public Artikeleigenschaft Artikeleigenschaft { get; set; }
        [DataMember] public byte ArtikeleigenschaftAlsByte { get; set; }
        [DataMember] public string Wert { get; set; }
        [DataMember] public string Bezeichnung { get; set; }
        [DataMember] public string Schluessel { get; set; }
    }
}
