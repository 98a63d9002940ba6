using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Artikel mit allem, was die Artikelverwaltung zu ihm laedt: Grunddaten und Ausfuehrung (aus Artikel), Kennzahlen, Mindestbestellmenge.</summary>
    [DataContract]
    public class Artikeldaten : Artikel
    {
        [DataMember] public ArtikeldatenKennzahlen Kennzahlen { get; set; }
        [DataMember] public Ambm ArtikelMindestBestellMenge { get; set; }
    }
}
