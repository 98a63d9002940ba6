using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Daten des Kundenanschreibens zu einer Kundenretoure (rvwp) mit dem Logo des Mandanten.</summary>
    [DataContract]
    public class KundenanschreibenReportdaten
    {
        [DataMember] public int KeyRvwp { get; set; }
        [DataMember] public decimal Gutschriftswert { get; set; }
        [DataMember] public string LogoDateiname { get; set; }
        [DataMember] public byte[] Logo { get; set; }
        [DataMember] public string Gutscheintextbaustein { get; set; }
    }
}
