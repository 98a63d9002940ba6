/*
 * Pure data record carried in BuchungDispoEkKonditionen.Positionen; a position is addressed by
 * KeyFili and PosRef, and KeyWpag and KeyAkez hold the keys of its condition assignment.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Eine Dispo-Position (Filiale, Groesse) mit EK-Brutto, Kosten, neuem EK-Netto und der Konditionszuordnung.</summary>
    [DataContract]
    public class BuchungDispoEkKonditionenPosition
    {
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public decimal EkBrutto { get; set; }
        [DataMember] public decimal EkNetto { get; set; }
        [DataMember] public decimal EkKosten { get; set; }
        [DataMember] public decimal EkLief { get; set; }
        [DataMember] public decimal Kurs { get; set; }
        [DataMember] public int KeyWpag { get; set; }
        [DataMember] public int KeyAkez { get; set; }
    }
}
