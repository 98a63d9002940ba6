using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein fuer den Mailversand erzeugter Report: Betreff, Kopf- und Fusszeile des Mailtextes und das PDF.</summary>
    [DataContract]
    public class ReportParameterMailversand
    {
        [DataMember] public string Betreff { get; set; }
        [DataMember] public string Kopfzeile { get; set; }
        [DataMember] public string Fusszeile { get; set; }
        [DataMember] public byte[] RetourenReportPdf { get; set; }
    }
}
