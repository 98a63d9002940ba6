using System.Runtime.Serialization;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Wie eine Artikelaenderung gebucht wird: rueckwirkend, mit Etiketten- und Karteikartendruck.</summary>
    [DataContract]
    public class AenderungsInfo
    {
        /// <summary>
        /// The three flags are independent; with all of them false, the change is booked without
        /// back-dating or printing.
        /// </summary>
        [DataMember] public bool Rueckwirkend { get; set; }
        [DataMember] public bool Etiketten { get; set; }
        [DataMember] public bool Karteikarten { get; set; }
    }
}
