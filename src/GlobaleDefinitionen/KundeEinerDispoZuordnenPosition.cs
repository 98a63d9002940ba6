/*
 * Describes one open dispo position with its order, branch, size, article, supplier and open
 * quantity. It also holds the customer assignments already attached to it, in an observable list.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine offene Dispo (Auftrag, Position, Filiale, Groesse) mit der Menge, die noch keinem Kunden zugeordnet ist.</summary>
    [DataContract]
    public class KundeEinerDispoZuordnenPosition
    {
        [DataMember] public int KeyDiku { get; set; }
        [DataMember] public int BestNr { get; set; }
        [DataMember] public string Auftragsnummer { get; set; }
        [DataMember] public short LfdNr { get; set; }
        [DataMember] public int KeyFili { get; set; }
        /// <summary>
        /// FiliFili holds the branch number as a decimal, alongside the int key KeyFili.
        /// </summary>
        [DataMember] public decimal FiliFili { get; set; }
        [DataMember] public byte PosRef { get; set; }
        [DataMember] public string Groesse { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyLief { get; set; }
        /// <summary>
        /// The quantity still open is an int count.
        /// </summary>
        [DataMember] public int Menge { get; set; }
        /// <summary>
        /// No constructor sets this, so it stays null until assigned; as an ObservableCollection,
        /// it raises CollectionChanged when Diku entries are added or removed.
        /// </summary>
        [DataMember] public ObservableCollection<Diku> Kundenzuordnung { get; set; }
    }
}
