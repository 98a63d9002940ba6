using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Zusatz zu einer Dispo-plus-Buchung: Filialauftrag heisst, je Filiale wird ein eigener Auftrag "{Auftrag}_F{fili_fili}" gebucht.</summary>
    [DataContract]
    public class ErweiterteBuchungsParameter
    {
        [DataMember] public bool Filialauftrag { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public string Auftrag { get; set; }
    }
}
