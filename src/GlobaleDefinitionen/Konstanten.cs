namespace GlobaleDefinitionen
{
    public static class Konstanten
    {
        /// <summary>Positionsschluessel der Rechnungskontrolle, der alle Positionen (auch die der Stornorechnung) zeigt.</summary>
        public const string InvStornoPositionenAnzeigen = "StornoPositionenAnzeigen";
    }
}
