using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Abbildungen.Wareneingang
{
    /// <summary>
    /// Die Artikeldaten der Wareneingangserfassung: Stammdaten der Ausfuehrung, letzter Wareneingang, naechster Liefertermin
    /// und je Groesse Bestand und Dispo der Filiale (eine Zeile des Mappers: Groesse, Bestand, Dispo; gruppiert: Bestaende).
    /// </summary>
    [DataContract]
    public class WeArtikeldaten
    {
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int Identnr { get; set; }
        [DataMember] public string Modell { get; set; }
        /// <summary>
        /// Nullable: with no earlier receipt, or no next delivery date, the value stays null.
        /// </summary>
        [DataMember] public DateTime? LetzterWe { get; set; }
        [DataMember] public string Hersteller { get; set; }
        [DataMember] public string Handelsmarke { get; set; }
        [DataMember] public string Herstellerartnr { get; set; }
        [DataMember] public DateTime? Liefertermin { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public string Groesse { get; set; }
        /// <summary>
        /// Bestand and Dispo belong to the single row given by KeyFili, PosRef and Groesse.
        /// Bestaende holds the grouped rows.
        /// </summary>
        [DataMember] public decimal Bestand { get; set; }
        [DataMember] public decimal Dispo { get; set; }
        [DataMember] public ObservableCollection<VorgangBestand> Bestaende { get; set; }
    }
}
