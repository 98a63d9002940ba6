using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Bestellposition (bpag je bestnr und lfd_nr) mit den Wareneingangspositionen (wpag), die zu ihr gebucht sind.</summary>
    [DataContract]
    public class BpagParameter
    {
        [DataMember] public int BestNr { get; set; }
        [DataMember] public int LfdNr { get; set; }
        [DataMember] public List<int> KeyWpags { get; set; }
    }
}
