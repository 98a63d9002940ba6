using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Fedas-Untergruppe (Tabelle funt) mit Kategorie, Erlebnisbereich und Hauptgruppe, zu denen sie gehoert.</summary>
    [DataContract]
    public class Funt : AbbildungBasis
    {
        [DataMember] public string funt_fkat { get; set; }
        [DataMember] public string funt_ferl { get; set; }
        [DataMember] public string funt_fhpt { get; set; }
        [DataMember] public string funt_funt { get; set; }
    }
}
