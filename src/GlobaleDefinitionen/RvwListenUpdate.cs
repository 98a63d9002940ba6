using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Was die Retourenliste auf einmal in die ausgewaehlten offenen Retouren schreibt; ein leeres Feld (null) bleibt, wie es ist.</summary>
    [DataContract]
    public class RvwListenUpdate
    {
        [DataMember] public decimal? Versandkosten { get; set; }
        [DataMember] public int? KeyWo { get; set; }
        [DataMember] public DateTime? Erledigungsdatum { get; set; }
        [DataMember] public string KeyReva { get; set; }
        [DataMember] public DateTime? Wareneingangsdatum { get; set; }
        [DataMember] public string Lieferscheinnr { get; set; }
        [DataMember] public string Rechnungsnr { get; set; }
        [DataMember] public string Bemerkung { get; set; }
        [DataMember] public int? KeyGrund { get; set; }
        [DataMember] public int? Erledigung { get; set; }
        [DataMember] public bool Retoure { get; set; }
        [DataMember] public bool Reklamation { get; set; }
    }
}
