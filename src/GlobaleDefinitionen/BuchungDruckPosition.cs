using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Wie viele Etiketten einer Groesse (PosRef) fuer eine Filiale gedruckt werden.</summary>
    [DataContract]
    public class BuchungDruckPosition
    {
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public decimal Menge { get; set; }
    }
}
