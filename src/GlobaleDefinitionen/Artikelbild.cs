using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Artikelbild (Dateiname und Inhalt); die Bilder liegen als Dateien im Bildpfad (Option 5001), nicht in einer Tabelle.</summary>
    [DataContract]
    public class Artikelbild : AbbildungBasis
    {
        [DataMember] public string Bildname { get; set; }
        [DataMember] public byte[] Bild { get; set; }
    }
}
