using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Filterwerte der Kassenbonuebersicht; die Uebersicht zeigt die Bons des Mandanten aus ServerParameter.</summary>
    [DataContract]
    public class KassenbonUebersichtFilterParameter
    {
    }
}
