using System.Runtime.Serialization;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.Artikel
{
    /// <summary>Die retournierte Menge einer Ausfuehrung (Summe rvwp_menge).</summary>
    [DataContract]
    public class KennzahlenWerteRvwp
    {
        /// <summary>
        /// A decimal total of rvwp_menge, so it is not rounded to whole pieces.
        /// </summary>
        [DataMember] public decimal Retourenmenge { get; set; }
    }
}
