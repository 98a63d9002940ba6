namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Storno einer Groesse eines Wareneingangs; Key ist der wpag-Schluessel.</summary>
    public class BuchungWareneingangStornoPosition : IBuchungsPosition
    {
        public decimal Menge { get; set; }
        public byte PosRef { get; set; }
        /// <summary>
        /// The wpag key, so each position targets one receipt record.
        /// </summary>
        public int Key { get; set; }
    }
}
