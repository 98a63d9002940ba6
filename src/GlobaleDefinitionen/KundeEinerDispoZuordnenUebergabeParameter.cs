using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Positionen, die mit Menge und Bemerkung einem Kunden zugeordnet werden, und ob daraus ein Kundenauftrag wird.</summary>
    [DataContract]
    public class KundeEinerDispoZuordnenUebergabeParameter
    {
        [DataMember] public IList<KundeEinerDispoZuordnenPosition> Positionen { get; set; }
        [DataMember] public KundSuche Kunde { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public string Bemerkung { get; set; }
        [DataMember] public bool AuftragErstellen { get; set; }
        [DataMember] public bool InOffenenAuftragBuchen { get; set; }
    }
}
