/*
 * Data-contract filter whose members all serialize as DataMembers; unset plain values default to 0
 * or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElvoNex.Globaledefinitionen.Artikelverwaltung
{
    /// <summary>Wofuer die Einkaufskonditionen eines Herstellers oder Lieferanten gesucht werden: Liefertermine, Auftragssaison, Bestelleigenschaft und Artikel.</summary>
    [DataContract]
    public class AnbAkekSelectParameter
    {
        [DataMember] public int KeyLiefOderHerst { get; set; }
        [DataMember] public DateTime MinLiefertermin { get; set; }
        [DataMember] public DateTime MaxLiefertermin { get; set; }
        [DataMember] public int KeyAuftragssaison { get; set; }
        [DataMember] public string Bestelleigenschaft { get; set; }
        /// <summary>
        /// KeyAgrus has no initializer, so a fresh instance carries null rather than an empty list.
        /// </summary>
        [DataMember] public List<int> KeyAgrus { get; set; }
    }
}
