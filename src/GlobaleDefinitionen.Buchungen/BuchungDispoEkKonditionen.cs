/*
 * Serializable request carrying one order line's key (BestNr, KeyAgru, KeyAaus, LfdNr), its
 * currency and the purchase prices of each position.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Neue EK-Konditionen fuer die Dispo-Positionen (bpag) einer Bestellung, eines Artikels und einer laufenden Nummer.</summary>
    [DataContract]
    public class BuchungDispoEkKonditionen
    {
        /// <summary>
        /// Positionen starts as an empty list so positions can be added at once;
        /// DataContractSerializer skips constructors, so after deserialization it holds whatever
        /// was sent.
        /// </summary>
        public BuchungDispoEkKonditionen()
        {
            Positionen = new List<BuchungDispoEkKonditionenPosition>();
        }

        [DataMember] public ServerParameter Parameter { get; set; }
        [DataMember] public int BestNr { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public short LfdNr { get; set; }
        [DataMember] public string Waehrung { get; set; }
        [DataMember] public IList<BuchungDispoEkKonditionenPosition> Positionen { get; set; }
    }
}
