using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Abbildungen.Suche
{
    /// <summary>Eine Groesse eines Groessengangs (grps), mit dessen Fedas-Herkunft (grga), fuer die Groessenpruefung der Standardbridge.</summary>
    [DataContract]
    public class BriGroesseSuche
    {
        [DataMember] public string gg { get; set; }
        [DataMember] public byte pos_ref { get; set; }
        [DataMember] public string druckgroesse { get; set; }
        [DataMember] public string eingabegroesse { get; set; }
        [DataMember] public string originalgroesse { get; set; }
        [DataMember] public string refgg { get; set; }
        /// <summary>
        /// Nullable, so a size run with no stored origin reads as null rather than 0.
        /// </summary>
        [DataMember] public byte? herkunft { get; set; }
    }
}
