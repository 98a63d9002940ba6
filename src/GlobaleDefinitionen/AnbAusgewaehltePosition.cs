using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine in der ANB ausgewaehlte Position: Auftragsposition (bestnr, lfd_nr) des Artikels, ggf. mit ihrem Wareneingang (wkop, wpar).</summary>
    [DataContract]
    public class AnbAusgewaehltePosition
    {
        [DataMember] public int BestellNr { get; set; }
        [DataMember] public int LaufendeNr { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public int KeyWkop { get; set; }
        [DataMember] public int KeyWpar { get; set; }
        [DataMember] public int KeyDadk { get; set; }
        [DataMember] public List<int> KeyDadpListe { get; set; }
    }
}
