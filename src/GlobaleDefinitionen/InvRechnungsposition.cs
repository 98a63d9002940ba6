/*
 * Maps one invoice position, identified by KeyIvod and KeyIvok and tied to KeyAgru, KeyLief,
 * KeyFili and the goods receipt KeyWkop/KeyWpar. Its sizes are kept in Groessen.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Position (ivop) einer Lieferantenrechnung (ivod/ivok) in der Rechnungskontrolle, mit ihren Groessen.</summary>
    [DataContract]
    public class InvRechnungsposition : IInvPositionsBasis
    {
        /// <summary>
        /// Groessen starts empty for local use. DataContractSerializer skips constructors, so a
        /// received instance has only the list sent with it.
        /// </summary>
        public InvRechnungsposition()
        {
            Groessen = new List<InvGroesse>();
        }

        [DataMember] public int KeyIvod { get; set; }
        [DataMember] public short KeyIvok { get; set; }
        [DataMember] public string RechnungsNr { get; set; }
        [DataMember] public DateTime Rechnungsdatum { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public int KeyWkop { get; set; }
        /// <summary>
        /// KeyWpar is a short here but an int in InvWareneingang, so matching the two needs a
        /// conversion.
        /// </summary>
        [DataMember] public short KeyWpar { get; set; }
        [DataMember] public List<InvGroesse> Groessen { get; set; }
        /// <summary>
        /// Sortiment and RibbonSortiment are plain strings and stay null unless set.
        /// </summary>
        [DataMember] public string Sortiment { get; set; }
        [DataMember] public string RibbonSortiment { get; set; }
    }
}
