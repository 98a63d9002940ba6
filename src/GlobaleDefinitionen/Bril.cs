using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Das Verzeichnis, in das die Bilder eines Haendlers zuletzt entpackt wurden (Tabelle bril).</summary>
    [DataContract]
    public class Bril
    {
        [DataMember] public int bril_haendlerid { get; set; }
        [DataMember] public string bril_pfad { get; set; }
        [DataMember] public DateTime bril_datum { get; set; }
    }
}
