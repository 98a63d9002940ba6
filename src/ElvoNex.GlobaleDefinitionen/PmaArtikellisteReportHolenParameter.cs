namespace ElvoNex.GlobaleDefinitionen
{
    /// <summary>Fuer welche Aktion die Report-Positionen geholt werden und in welcher Reihenfolge (ORDER-BY-Text).</summary>
    public class PmaArtikellisteReportHolenParameter
    {
        public int Mandant { get; set; }
        public int KeyPmak { get; set; }
        /// <summary>
        /// Null unless the caller sets it.
        /// </summary>
        public string Sortierung { get; set; }
    }
}
