using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Auftrags- und Artikelrabatt einer Bestellung, je mit Summierungsart und ob er am Anfang der Rabattkette steht.</summary>
    [DataContract]
    public class ErweiterteZusatzrabatte
    {
        [DataMember] public bool AufrufeVonAnb { get; set; }
        [DataMember] public decimal Auftragsrabatt { get; set; }
        [DataMember] public RabattSummierungsArt SummierungsArtAuftrag { get; set; }
        [DataMember] public bool AuftragsrabattAmAnfang { get; set; }
        [DataMember] public decimal Artikelrabatt { get; set; }
        [DataMember] public RabattSummierungsArt SummierungsArtArtikel { get; set; }
        [DataMember] public bool ArtikelrabattAmAnfang { get; set; }
    }
}
