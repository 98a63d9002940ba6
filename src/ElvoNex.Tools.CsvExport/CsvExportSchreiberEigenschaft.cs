using System.Collections.Generic;

namespace ElvoNex.Tools.CsvExport
{
    /// <summary>Was in eine CSV-Datei kommt: ihr Name, die Spalten und das Format der Artikelnummer (Option 189).</summary>
    public class CsvExportSchreiberEigenschaft
    {
        public CsvExportSchreiberEigenschaft()
        {
            // Spalten starts out empty, so columns can be added without a null check.
            Spalten = new List<CsvExportSchreiberSpalte>();
        }

        public string Dateiname { get; set; }
        public string ArtikelNummernFormat { get; set; }
        public List<CsvExportSchreiberSpalte> Spalten { get; set; }
    }
}
