using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine offene Auftragsposition (bpag) eines Artikels, deren Preise nach einer Preisaenderung angeglichen werden.</summary>
    [DataContract]
    public class OffeneArtikelAuftragsPosition
    {
        [DataMember] public int BestNr { get; set; }
        [DataMember] public short LfdNr { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
    }
}
