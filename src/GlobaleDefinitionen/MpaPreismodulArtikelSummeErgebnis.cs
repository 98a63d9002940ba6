using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die Summen ueber alle Positionen einer Marktplatzpreis-Aktion.</summary>
    [DataContract]
    public class MpaPreismodulArtikelSummeErgebnis : Ergebnis
    {
        /// <summary>
        /// A single MpaPreismodulArtikel holding the totals, not a list of positions.
        /// </summary>
        [DataMember] public MpaPreismodulArtikel SummenAlleArtikel { get; set; }
    }
}
