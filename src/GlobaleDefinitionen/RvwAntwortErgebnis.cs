using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die nach einer Lieferantenantwort neu gelesenen Retouren und die Fehler.</summary>
    [DataContract]
    public class RvwAntwortErgebnis
    {
        [DataMember] public IList<RetourenUebersicht> Liste { get; set; }
        [DataMember] public FehlerObjekt Fehler { get; set; }
    }
}
