using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Ein Artikel (Ausfuehrung) des Sammeldrucks; aus Auftraegen je Filiale und Groesse mit bestellter, eingegangener
    /// und im Wareneingang gebuchter Menge.
    /// </summary>
    [DataContract]
    public class SammeldruckArtikel
    {
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public decimal BpagMenge { get; set; }
        [DataMember] public decimal BpagEingMenge { get; set; }
        [DataMember] public decimal WpagMenge { get; set; }
    }
}
