using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Filter der Orderliste; kein Code nennt Mitglieder, daher gibt HoleAlleFuerParameter alle Orders des Mandanten.</summary>
    [DataContract]
    public class OrderFilterParameter
    {
    }
}
