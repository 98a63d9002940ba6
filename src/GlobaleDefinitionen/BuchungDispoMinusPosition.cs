/*
 * One Dispo-minus position: a size (PosRef, 0 to 255) and its quantity, tied to an order by
 * Bestellnummer and LaufendeNummer.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    [DataContract]
    public class BuchungDispoMinusPosition : IBuchungDispoMinusPosition
    {
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public int Menge { get; set; }
        [DataMember] public int Bestellnummer { get; set; }
        [DataMember] public int LaufendeNummer { get; set; }
        [DataMember] public string Referenz { get; set; }
    }
}
