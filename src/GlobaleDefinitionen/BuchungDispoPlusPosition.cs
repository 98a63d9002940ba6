/*
 * Every member is a DataMember, so a position crosses the service boundary whole.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse (PosRef) einer Filiale in einer Dispo-plus-Buchung, mit den Preisen, die in bpag geschrieben werden.</summary>
    [DataContract]
    public class BuchungDispoPlusPosition
    {
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public decimal EkLief { get; set; }
        [DataMember] public decimal Kurs { get; set; }
        [DataMember] public decimal EkNetto { get; set; }
        [DataMember] public decimal EkBrutto { get; set; }
        [DataMember] public decimal EkKosten { get; set; }
        [DataMember] public decimal VkAktBrutto { get; set; }
        [DataMember] public decimal VkSollBrutto { get; set; }
        /// <summary>
        /// KeyPrak and KeyAkez are nullable, so a position may carry neither; the prices default to
        /// zero when unset.
        /// </summary>
        [DataMember] public int? KeyPrak { get; set; }
        [DataMember] public int? KeyAkez { get; set; }
        [DataMember] public string Referenz { get; set; }
    }
}
