/*
 * Chooses which orders an order-letter run prints and how: order numbers as a list and as one
 * string, a sort order, and switches for printing, per-branch output, branch addresses and
 * grouping. It does not derive from AbbildungBasis, unlike the row types around it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Welche Auftraege (bkop_bestnr) der Bestellbrief druckt, und wie.</summary>
    [DataContract]
    public class BestellParameter
    {
        [DataMember] public List<int> BestellNr { get; set; }
        [DataMember] public string BestellNrListeAlsString { get; set; }
        [DataMember] public string Sortierung { get; set; }
        [DataMember] public bool DruckBestellBrief { get; set; }
        [DataMember] public bool Filialweise { get; set; }
        [DataMember] public bool BestellbriefMitFilialadressen { get; set; }
        [DataMember] public BestellBriefGruppierung Gruppierung { get; set; }
    }
}
