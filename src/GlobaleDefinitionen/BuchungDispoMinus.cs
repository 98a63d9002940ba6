using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Dispo-Minus-Buchung; hier mit dem, was zu ihr gedruckt wird (die Dispobuchung selbst kommt mit dem Dispo-Buchungsbereich).</summary>
    [DataContract]
    public class BuchungDispoMinus : IBuchung
    {
        [DataMember] public ServerParameter Parameter { get; set; }
        [DataMember] public bool DruckeKarteiKarte { get; set; }
        [DataMember] public bool DruckeLieferschein { get; set; }
        [DataMember] public bool DruckeEtikett { get; set; }
    }
}
