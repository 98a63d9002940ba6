using System.Collections.Generic;

namespace ElvoNex.Tools.CsvExport
{
    /// <summary>Eine Spalte einer CSV-Datei: Kopfzeile, Listenreferenz (Sortierung) und ihre Werte je Zeile.</summary>
    public class CsvExportSchreiberSpalte
    {
        public string Kopfzeile { get; set; }
        public int Sortierung { get; set; }
        /// <summary>
        /// This list may be shorter than other columns; the writer pads missing rows with empty
        /// fields.
        /// </summary>
        public List<string> Zeilen { get; set; }
    }
}
