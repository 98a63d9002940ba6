namespace GlobaleDefinitionen.Buchungen
{
    /// <summary>Eine Wareneingangsposition (wkop, wpar, wpag) einer <see cref="BuchungVerteilung"/> mit ihrem Verteilschluessel.</summary>
    public class BuchungVerteilungPosition
    {
        /// <summary>
        /// KeyWkop, KeyWpar and KeyWpag locate the receipt position. KeyVert picks its distribution
        /// key.
        /// </summary>
        public int KeyWkop { get; set; }
        public short KeyWpar { get; set; }
        public int KeyWpag { get; set; }
        public int KeyVert { get; set; }
    }
}
