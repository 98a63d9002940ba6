namespace ElvoNex.Datenzugriff
{
    /// <summary>Eine Groesse (Positionsreferenz) einer Lagerretoure mit ihrer Menge.</summary>
    public class BuchungsparameterLagerRetourenFilialverschiebungPosition
    {
        public byte PosRef { get; set; }
        public decimal Menge { get; set; }
    }
}
