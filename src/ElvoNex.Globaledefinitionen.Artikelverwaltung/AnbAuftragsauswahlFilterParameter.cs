using System.Runtime.Serialization;

namespace ElvoNex.Globaledefinitionen.Artikelverwaltung
{
    /// <summary>Die Auswahl der ANB-Positionen eines Lieferanten: nach Artikel, GTIN (wenn kein Artikel gewaehlt ist) oder Auftrag (0: alle).</summary>
    [DataContract]
    public class AnbAuftragsauswahlFilterParameter
    {
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public string Gtin { get; set; }
        /// <summary>
        /// 0 selects all orders. Gtin only counts when KeyAgru selects no article.
        /// </summary>
        [DataMember] public int BestellNr { get; set; }
    }
}
