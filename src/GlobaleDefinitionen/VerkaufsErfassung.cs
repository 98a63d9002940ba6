using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Preise, Bestand und Bild einer Artikelgroesse in einer Filiale fuer die Verkaufserfassung.</summary>
    [DataContract]
    public class VerkaufsErfassung
    {
        [DataMember] public decimal VkSoll { get; set; }
        [DataMember] public decimal VkAkt { get; set; }
        [DataMember] public decimal EkBrutto { get; set; }
        [DataMember] public decimal EkNetto { get; set; }
        [DataMember] public decimal Rabatt { get; set; }
        [DataMember] public int BestandVerkauf { get; set; }
        [DataMember] public byte[] ArtikelImage { get; set; }
    }
}
