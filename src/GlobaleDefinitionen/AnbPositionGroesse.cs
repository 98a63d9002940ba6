/*
 * Carries one size of an ANB position across a DataContract boundary: quantities as int, VK and EK
 * amounts and Kurs as decimal, plus the keys the size comes from. It has no logic of its own.
 * Every property is a DataMember, so the serializer fills and reads them all by name.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse einer ANB-Position.</summary>
    [DataContract]
    public class AnbPositionGroesse
    {
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public int WeMenge { get; set; }
        [DataMember] public int DesAdvMenge { get; set; }
        [DataMember] public int Offen { get; set; }
        [DataMember] public int BuchungsMenge { get; set; }
        [DataMember] public int KeyDadk { get; set; }
        [DataMember] public int KeyDadp { get; set; }
        /// <summary>
        /// Nullable, unlike the other keys, so a size can come without this link. KeyPrak is
        /// nullable in the same way.
        /// </summary>
        [DataMember] public int? KeyVert { get; set; }
        [DataMember] public decimal VkAkt { get; set; }
        [DataMember] public decimal VkSoll { get; set; }
        [DataMember] public decimal VkWert { get; set; }
        [DataMember] public decimal EkBrutto { get; set; }
        [DataMember] public decimal EkNetto { get; set; }
        [DataMember] public decimal EkKosten { get; set; }
        [DataMember] public decimal EkLief { get; set; }
        [DataMember] public decimal Kurs { get; set; }
        [DataMember] public int KeyWpag { get; set; }
        [DataMember] public int KeyAkez { get; set; }
        [DataMember] public int? KeyPrak { get; set; }
        [DataMember] public int KeyDlst { get; set; }
    }
}
