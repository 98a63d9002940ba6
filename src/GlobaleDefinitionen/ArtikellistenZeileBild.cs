using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein verkleinertes Artikelbild einer Listenzeile: Bildname und Bilddaten.</summary>
    [DataContract]
    public class ArtikellistenZeileBild
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public byte[] Bild { get; set; }
    }
}
