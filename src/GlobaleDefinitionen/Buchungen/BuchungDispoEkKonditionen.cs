using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Die neuen EK-Konditionen einer Bestellposition (Bestellung, Artikel, Ausfuehrung, laufende Nummer) mit ihren Groessen.</summary>
    [DataContract]
    public class BuchungDispoEkKonditionen
    {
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
