using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Abbildungen.Wareneingang
{
    /// <summary>
    /// Eine Zeile der manuellen Wareneingangserfassung: Menge einer Groesse eines Artikels in einer Filiale, mit Beleg- und Auftragsangaben.
    /// Beim Laden der Artikeldaten traegt jede Zeile (eine Groesse) die Artikeldaten mit Bestand und Dispo der Filiale.
    /// </summary>
    [DataContract]
    public class WeErfassung : AbbildungBasis
    {
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public byte PosRef { get; set; }
        /// <summary>
        /// Whole units only.
        /// </summary>
        [DataMember] public int Menge { get; set; }
        [DataMember] public decimal VkAkt { get; set; }
        /// <summary>
        /// Nullable: a row may carry no order number.
        /// </summary>
        [DataMember] public int? BestellNr { get; set; }
        /// <summary>
        /// Not nullable, unlike Rechnungsdatum and Valuta, so an unset value is DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime BuchungsDatum { get; set; }
        [DataMember] public string Lieferscheinnummer { get; set; }
        [DataMember] public string Rechnungsnummer { get; set; }
        [DataMember] public DateTime? Rechnungsdatum { get; set; }
        [DataMember] public DateTime? Valuta { get; set; }
        [DataMember] public bool DisposNichtReduzieren { get; set; }
        [DataMember] public WeArtikeldaten WeArtikeldaten { get; set; }
    }
}
