/*
 * Bundles the search criteria for purchase conditions into one serializable object; it carries
 * only values and has no behaviour.
 */
using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Wofuer Einkaufskonditionen gesucht werden: Lieferant, Artikel, Bestellung, Saison, Warengruppe, Bestelleigenschaft, Liefertermin, Konditionsgruppe.</summary>
    [DataContract]
    public class KonditionFilterParameter
    {
        /// <summary>
        /// Plain int keys are not nullable, so an unset key reads as 0 rather than null.
        /// </summary>
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public int BestellNr { get; set; }
        [DataMember] public int AktuelleSaison { get; set; }
        [DataMember] public string Warengruppe { get; set; }
        [DataMember] public string Bestelleigenschaft { get; set; }
        [DataMember] public DateTime? Liefertermin { get; set; }
        /// <summary>
        /// Nullable, so null means no condition group was given; KonditionsgruppenProzent is a
        /// plain decimal and reads 0 when unset.
        /// </summary>
        [DataMember] public int? KeyKonditionsgruppe { get; set; }
        [DataMember] public decimal KonditionsgruppenProzent { get; set; }
        /// <summary>
        /// Both flags are plain bools and stay false when the sender leaves them unset.
        /// </summary>
        [DataMember] public bool MussKonditionsgruppeAngepasstWerden { get; set; }
        [DataMember] public bool AuftragsrabatteGeaendert { get; set; }
    }
}
