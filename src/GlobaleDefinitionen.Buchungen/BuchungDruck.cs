/*
 * Serializable print request for one article variant, where three flags choose which documents to
 * print and Positionen holds the per-position label data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Ein Druckauftrag zu einem Artikel (Ausfuehrung): Etiketten je Position, Karteikarte, Lieferschein.</summary>
    [DataContract]
    public class BuchungDruck : IBuchung
    {
        /// <summary>
        /// Positionen is created empty here; DataContractSerializer does not run this constructor,
        /// so after deserialization it is whatever was sent.
        /// </summary>
        public BuchungDruck()
        {
            Positionen = new List<BuchungDruckPosition>();
        }

        [DataMember] public ServerParameter Parameter { get; set; }
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public bool DruckeEtikett { get; set; }
        [DataMember] public bool DruckeKarteiKarte { get; set; }
        [DataMember] public bool DruckeLieferschein { get; set; }
        [DataMember] public IList<BuchungDruckPosition> Positionen { get; set; }
    }
}
