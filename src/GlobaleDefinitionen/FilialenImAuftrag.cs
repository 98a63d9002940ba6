using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Wie viele Filialen ein Auftrag beliefert (bpag) und eine davon.</summary>
    [DataContract]
    public class FilialenImAuftrag
    {
        [DataMember] public int AnzahlDerFilialenImAuftrag { get; set; }
        [DataMember] public int bpag_key_fili { get; set; }
    }
}
