namespace GlobaleDefinitionen
{
    /// <summary>
    /// Zu buchende Menge einer Groesse (PosRef) in einer Filiale (FiliKey), mit der Bestellfiliale (BestKeyFili) und den
    /// Schluesseln ihrer Herkunft; bei Festsortimenten die Anzahl Sortimente (Sortimentsmenge) des Sortiments AfskSortiment.
    /// </summary>
    public class Buchungsmenge
    {
        public int FiliKey { get; set; }
        public int FiliNr { get; set; }
        public byte PosRef { get; set; }
        public decimal Menge { get; set; }
        public decimal OriginalMenge { get; set; }
        public int Sortimentsmenge { get; set; }
        public short AfskSortiment { get; set; }
        public int? BestKeyFili { get; set; }
        public VorgangAuswahl VorgangId { get; set; }
        public int KeyDadk { get; set; }
        public int KeyDadp { get; set; }
        public int KeyWpag { get; set; }
        public int? KeyVert { get; set; }
        public int KeyAkez { get; set; }
    }
}
