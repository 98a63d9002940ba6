namespace GlobaleDefinitionen
{
    public static class Konstanten
    {
        /// <summary>Die Schluesseltabellen der Artikelgrunddaten (agru_key_agru) und ihres Matchcodes (agru_matchcode).</summary>
        public const string TableAgru = "agru";
        public const string TableAgmc = "agmc";

        /// <summary>Positionsschluessel der Rechnungskontrolle, der alle Positionen (auch die der Stornorechnung) zeigt.</summary>
        public const string InvStornoPositionenAnzeigen = "StornoPositionenAnzeigen";

        /// <summary>Der Benutzer (stand_editor) der Standardwerte, die fuer alle Benutzer gelten.</summary>
        public const short DefaultEditor = 0;
    }
}
