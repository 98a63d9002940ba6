using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse einer Position der Rechnungskontrolle: die Wareneingangsposition (wpag) mit Menge und EK,
    /// bei einer Rechnungsposition die Rechnungsposition (ivop) mit der offenen, noch nicht zugeordneten Menge.</summary>
    [DataContract]
    public class InvGroesse
    {
        [DataMember] public int KeyWpag { get; set; }
        [DataMember] public int PosRef { get; set; }
        [DataMember] public int WeMenge { get; set; }
        [DataMember] public int Offen { get; set; }
        [DataMember] public int? KeyIvop { get; set; }
        [DataMember] public int KeyWezi { get; set; }
        [DataMember] public int KeyAkez { get; set; }
        [DataMember] public decimal EkBruttoWe { get; set; }
        [DataMember] public decimal EkNettoWe { get; set; }
        [DataMember] public decimal WeKosten { get; set; }
        [DataMember] public decimal EkNettoWeMitAnreizpraemie { get; set; }
    }
}
