using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Kopf (ivok) einer Lieferantenrechnung in der Rechnungskontrolle: Datei (ivod) und Rechnung (ivok).</summary>
    [DataContract]
    public class InvRechnungskopf
    {
        [DataMember] public int IvokKeyIvod { get; set; }
        [DataMember] public short IvokKeyIvok { get; set; }
    }
}
