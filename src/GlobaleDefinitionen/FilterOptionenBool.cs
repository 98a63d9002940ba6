using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Vergleich eines Ja/Nein-Merkmals in der Merkmalsbearbeitung.</summary>
    public enum FilterOptionen
    {
        GleichNummer = 0,
        UngleichNummer = 1
    }

    /// <summary>Ein Ja/Nein-Merkmal als Filteroption: GleichNummer = ja, UngleichNummer = nein.</summary>
    [DataContract]
    public class FilterOptionenBool
    {
        [DataMember] public FilterOptionen Option { get; set; }
    }
}
