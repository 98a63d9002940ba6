namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Der kleinste und groesste Groessenindex (pos_ref) mit Bestand einer Ausfuehrung.</summary>
    public class MinMaxIndex
    {
        /// <summary>
        /// Null when no size of the execution has stock.
        /// </summary>
        public byte? MinIndex { get; set; }
        public byte? MaxIndex { get; set; }
    }
}
