/*
 * Carries one article variant for the supplier lists as a serializable DataContract: keys,
 * numbers, property texts, and an image name with its bytes.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Artikel in den Lieferantenlisten: Ausfuehrung, Bestellnummer, Eigenschaften und Bild.</summary>
    [DataContract]
    public class ListenArtikel : AbbildungBasis
    {
        /// <summary>
        /// KeyAgru together with KeyAaus names the variant; KeyAaus is a byte, so it ranges from 0
        /// to 255.
        /// </summary>
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public string Artikelnummer { get; set; }
        [DataMember] public string Modell { get; set; }
        [DataMember] public string Bestellnummer { get; set; }
        [DataMember] public string Farbe { get; set; }
        [DataMember] public string Material { get; set; }
        [DataMember] public string Form { get; set; }
        [DataMember] public string Weite { get; set; }
        [DataMember] public string Absatz { get; set; }
        [DataMember] public string Futter { get; set; }
        [DataMember] public string Sohle { get; set; }
        /// <summary>
        /// Bildname and the raw Bild bytes travel together, but nothing in this class ties them to
        /// each other; Bild may be null.
        /// </summary>
        [DataMember] public string Bildname { get; set; }
        [DataMember] public byte[] Bild { get; set; }
    }
}
