using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Abbildungen.Auswertung
{
    /// <summary>Auswertung des Schnittstellenprotokolls (Sicht imexpr): Anzahl der Meldungen je Art und Status.</summary>
    [DataContract]
    public class Imexpr
    {
        [DataMember] public byte imexpr_type { get; set; }
        [DataMember] public string imexpr_status { get; set; }
        /// <summary>
        /// Number of messages for this imexpr_type and imexpr_status.
        /// </summary>
        [DataMember] public int imexpr_anzahl { get; set; }
        [DataMember] public DateTime? imexpr_datum { get; set; }
    }
}
