using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Die Konditionen einer Bestellung eines Artikels: Lieferant, Festsortimente und Preise je Filiale und Groesse.</summary>
    public class Bestellkonditionen
    {
        public int KeyAgru { get; set; }
        public byte KeyAaus { get; set; }
        public int KeyLief { get; set; }
        public Lief Lieferant { get; set; }
        public IList<ArtikelSortiment> Sortimente { get; set; }
        public Artikelpreise Artikelpreise { get; set; }
    }
}
