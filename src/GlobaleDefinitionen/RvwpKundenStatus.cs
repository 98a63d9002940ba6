using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Kundenstatus (rvwp_status_kunde), der fuer die Retouren gesetzt wird.</summary>
    [DataContract]
    public class RvwpKundenStatus
    {
        [DataMember] public IList<int> RvwpKeys { get; set; }
        [DataMember] public short Status { get; set; }
    }
}
