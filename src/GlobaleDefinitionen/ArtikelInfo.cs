/*
 * Data contract that resolves one EAN to its keys (KeyAgru, KeyAaus, PosRef) and display texts,
 * with no logic of its own.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Was zu einer EAN gehoert: Artikel, Ausfuehrung, Groesse und ihre Bezeichnungen.</summary>
    [DataContract]
    public class ArtikelInfo : AbbildungBasis
    {
        [DataMember] public string Ean { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        /// <summary>
        /// PosRef is a byte, like arvk_pos_ref and arek_pos_ref, so its range is 0 to 255.
        /// </summary>
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public string Artikelnummer { get; set; }
        [DataMember] public string Modell { get; set; }
        [DataMember] public string Farbe { get; set; }
        [DataMember] public string Groesse { get; set; }
    }
}
