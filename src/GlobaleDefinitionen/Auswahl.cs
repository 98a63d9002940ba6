/*
 * Groups one bon's selection into a single object: the bon identity fields, customer, deposit and
 * a list of AuswahlPosition.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Eine offene Auswahl (Ansichtssendung) eines Kassenbons: der Bon (awal) mit Kunde, Anzahlung und den ausgegebenen Artikeln.</summary>
    [DataContract]
    public class Auswahl : AbbildungBasis
    {
        /// <summary>
        /// The constructor creates an empty Positionen collection so callers can add items at once;
        /// DataContractSerializer skips constructors, so a received object may still have null here
        /// if the sender sent null.
        /// </summary>
        public Auswahl()
        {
            Positionen = new ObservableCollection<AuswahlPosition>();
        }

        [DataMember] public int KeyFili { get; set; }
        [DataMember] public byte Kasse { get; set; }
        [DataMember] public int Kassenstart { get; set; }
        [DataMember] public int Bon { get; set; }
        [DataMember] public int KeyPers { get; set; }
        [DataMember] public int KeyKund { get; set; }
        [DataMember] public int KeyBlgk { get; set; }
        [DataMember] public string BelegNummer { get; set; }
        [DataMember] public decimal Anzahlung { get; set; }
        [DataMember] public ObservableCollection<AuswahlPosition> Positionen { get; set; }
    }
}
