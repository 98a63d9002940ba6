namespace GlobaleDefinitionen
{
    public static class Konstanten
    {
        /// <summary>Positionsschluessel der Rechnungskontrolle, der alle Positionen (auch die der Stornorechnung) zeigt.</summary>
        public const string InvStornoPositionenAnzeigen = "StornoPositionenAnzeigen";

        /// <summary>Der Benutzer (stand_editor) der Standardwerte, die fuer alle Benutzer gelten.</summary>
        public const short DefaultEditor = 0;
    }
}
