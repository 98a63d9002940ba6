/*
 * Holds only DataMember auto-properties for serialization; Menge and Dispo are int here, whereas
 * WeArtikeldaten keeps its Bestand and Dispo as decimal.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Abbildungen.Wareneingang
{
    /// <summary>Bestand und Dispo einer Groesse in einer Filiale.</summary>
    [DataContract]
    public class VorgangBestand
    {
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public string Groesse { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public int Dispo { get; set; }
    }
}
