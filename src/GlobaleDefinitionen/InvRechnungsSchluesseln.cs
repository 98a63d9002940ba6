using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Schluessel einer Rechnung: Datei (ivod) und Rechnung (ivok).</summary>
    [DataContract]
    public class InvRechnungsSchluesseln
    {
        [DataMember] public int KeyIvod { get; set; }
        [DataMember] public short KeyIvok { get; set; }
    }
}
