/*
 * Serializable carrier for an image upload: the raw bytes, the file name and the manufacturer.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.WebService
{
    [DataContract]
    public class ManuellerArtikelBild
    {
        [DataMember] public byte[] Bild { get; set; }
        [DataMember] public string Bildname { get; set; }
        [DataMember] public string Hersteller { get; set; }
    }
}
