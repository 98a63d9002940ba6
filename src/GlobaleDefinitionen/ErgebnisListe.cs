using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ergebnis einer Verarbeitung mehrerer Elemente: die Fehler und die Schluessel der Elemente, bei denen sie auftraten.</summary>
    [DataContract]
    public class ErgebnisListe
    {
        [DataMember] public FehlerObjekt Fehler { get; set; }
        [DataMember] public List<int> SchluesselListe { get; set; }
    }
}
