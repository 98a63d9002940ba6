using System.Runtime.Serialization;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>
    /// Eine Aenderung einer Eigenschaft eines Artikels: Feld (Spalte), alter und neuer Wert. Bkor ist gesetzt, wenn die
    /// Aenderung auch die Buchungen (bkor) des Artikels umschreibt, etwa Groessengang oder Lieferant.
    /// </summary>
    [DataContract]
    public class Aenderung
    {
        [DataMember] public string Feldname { get; set; }
        [DataMember] public string AlterWert { get; set; }
        [DataMember] public string NeuerWert { get; set; }
        /// <summary>
        /// Set only when the change also rewrites the bkor bookings.
        /// </summary>
        [DataMember] public BkorAenderung Bkor { get; set; }

        public override string ToString()
        {
            // Null values print as empty quotes, for example "Farbe: '' -> 'rot'".
            return Feldname + ": '" + AlterWert + "' -> '" + NeuerWert + "'";
        }
    }
}
