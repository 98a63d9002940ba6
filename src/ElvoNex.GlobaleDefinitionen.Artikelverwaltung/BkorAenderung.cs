using System.Runtime.Serialization;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Die Spalte der Buchungen (bkor_gg, bkor_key_lief, ...), die eine <see cref="Aenderung"/> umschreibt, mit altem und neuem Wert.</summary>
    [DataContract]
    public class BkorAenderung
    {
        /// <summary>
        /// Holds a bkor column name, which may differ from the Feldname of the owning Aenderung.
        /// </summary>
        [DataMember] public string Feldname { get; set; }
        [DataMember] public string AlterWert { get; set; }
        [DataMember] public string NeuerWert { get; set; }
    }
}
