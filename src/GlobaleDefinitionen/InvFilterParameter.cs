/*
 * Carries either finished filter criteria in Filter or the single selection fields. It is sent
 * whole as a data contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Suche der Rechnungskontrolle: fertige Filter oder die Auswahl, aus der InvAuswahlFilterProvider sie erstellt.</summary>
    [DataContract]
    public class InvFilterParameter
    {
        /// <summary>
        /// No constructor sets Filter, so it stays null unless the sender fills it.
        /// </summary>
        [DataMember] public List<Filterkriterium> Filter { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public int KeySaison { get; set; }
        [DataMember] public string Modell { get; set; }
        /// <summary>
        /// InclErledigte is false for a new instance.
        /// </summary>
        [DataMember] public bool InclErledigte { get; set; }
        [DataMember] public string Bestellnummer { get; set; }
        [DataMember] public string Belegnummer { get; set; }
        /// <summary>
        /// Von and Bis are nullable, so either end of the date range can be left open.
        /// </summary>
        [DataMember] public DateTime? Von { get; set; }
        [DataMember] public DateTime? Bis { get; set; }
    }
}
