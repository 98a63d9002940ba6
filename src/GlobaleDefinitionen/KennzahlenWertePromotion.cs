using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Beginn der letzten Preisaktion (pmak ueber pmap), in der ein Artikel war.</summary>
    [DataContract]
    public class KennzahlenWertePromotion
    {
        [DataMember] public DateTime? LetztePromotion { get; set; }
    }
}
