/*
 * Carries one assigned price label's data to the SmartESL access points as a serializable
 * contract. Every string property starts as an empty string rather than null, so a receiver sees
 * "" for unset text fields. The three decimal prices default to 0. KeyFili and KeyAgru are int,
 * while KeyAaus and PosRef are short, which matches the widths of the epza columns in Epza.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Daten eines zugeordneten Preisetiketts, die an die SmartESL Access Points gehen (aus epza, agru, aaus, Preisen).</summary>
    [DataContract]
    public class EpEtikettendaten : AbbildungBasis
    {
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public short KeyAaus { get; set; }
        [DataMember] public short PosRef { get; set; }
        [DataMember] public string EpzaBarcodeArtikel { get; set; } = string.Empty;
        [DataMember] public string EpzaBarcodeEtikett { get; set; } = string.Empty;
        [DataMember] public string Artikelnummer { get; set; } = string.Empty;
        [DataMember] public string Hersteller { get; set; } = string.Empty;
        [DataMember] public string Herstellerartikelnr { get; set; } = string.Empty;
        [DataMember] public string Modell { get; set; } = string.Empty;
        [DataMember] public string Farbe { get; set; } = string.Empty;
        [DataMember] public string Handelsmarke { get; set; } = string.Empty;
        [DataMember] public string Groesse { get; set; } = string.Empty;
        [DataMember] public decimal VkSoll { get; set; }
        [DataMember] public decimal VkRedu { get; set; }
        [DataMember] public decimal VkEmpf { get; set; }
    }
}
