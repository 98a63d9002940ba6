using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Artikel mit allem, was die Artikelverwaltung zu ihm laedt: Grunddaten und Ausfuehrung (aus Artikel), Kennzahlen, Mindestbestellmenge.</summary>
    [DataContract]
    public class Artikeldaten : Artikel
    {
        [DataMember] public ArtikeldatenKennzahlen Kennzahlen { get; set; }
        [DataMember] public string MinIndexGroesse { get; set; }
        [DataMember] public string MaxIndexGroesse { get; set; }
        [DataMember] public bool ArtikelWurdeBebucht { get; set; }
        [DataMember] public bool ArtikelHatBarcodes { get; set; }
        [DataMember] public ArtikeldatenErgaenzungen Weitere { get; set; }
    }
}
