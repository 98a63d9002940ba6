using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Retourenposition (rvwp) mit ihrer richtigen Menge.</summary>
    [DataContract]
    public class BuchungMengenKorrekturFuerLagerRetourePosition
    {
        [DataMember] public int KeyRvwp { get; set; }
        [DataMember] public decimal Menge { get; set; }
    }
}
