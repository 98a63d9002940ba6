/*
 * Collects export rows in memory and writes them as CSV only at the end. Calls must come in the
 * order BereiteCsvExportVor, then SchreibeCsvZeile per row, then PackeUndVerschiebeCsvExport. The
 * row list and target path are instance state shared by the three.
 */
using System.Collections.Generic;
using System.IO;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen;
using Implementationen.Artikelverwaltung;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    /// <summary>
    /// Schreibt die Zeilen, die der Export-Mapper liest, in die Schaufenster-CSV: gesammelt, in eine temporaere Datei geschrieben
    /// und zum Schluss an den Zielnamen verschoben, so dass dort nie eine halbe Datei liegt.
    /// </summary>
    public class SchaufensterArtikelExportSchreiber : ISchaufensterArtikelExportSchreiber
    {
        private readonly ICsvWandler<SchaufensterArtikelExport, SchaufensterArtikelCsv> _CsvWandler;
        private readonly ICsvDateiErsteller<SchaufensterArtikelCsv> _CsvDateiErsteller;
        private readonly List<SchaufensterArtikelExport> _Zeilen = new List<SchaufensterArtikelExport>();
        private string _Datei;

        public SchaufensterArtikelExportSchreiber() : this(new SchaufensterArtikelCsvWandler(), new CsvDateiErsteller<SchaufensterArtikelCsv>())
        {
        }

        public SchaufensterArtikelExportSchreiber(ICsvWandler<SchaufensterArtikelExport, SchaufensterArtikelCsv> csvWandler, ICsvDateiErsteller<SchaufensterArtikelCsv> csvDateiErsteller)
        {
            _CsvWandler = csvWandler;
            _CsvDateiErsteller = csvDateiErsteller;
        }

        public void BereiteCsvExportVor(string datei)
        {
            // Drops rows of an earlier run and creates the target's folder so the temporary file
            // can be written next to it.
            _Datei = DateiBasisOperationen.Pfad(datei);
            _Zeilen.Clear();
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_Datei)));
        }

        public void SchreibeCsvZeile(SchaufensterArtikelExport artikel)
        {
            _Zeilen.Add(artikel);
        }

        public void PackeUndVerschiebeCsvExport()
        {
            // The temporary file sits next to the target, e.g. fenster.csv.tmp for fenster.csv, so
            // the move stays in one folder.
            var temporaer = _Datei + ".tmp";
            _CsvDateiErsteller.Erstelle(_CsvWandler.Wandle(_Zeilen), temporaer);
            // The old file is deleted first because File.Move does not overwrite an existing
            // target.
            if (File.Exists(_Datei))
            {
                File.Delete(_Datei);
            }
            File.Move(temporaer, _Datei);
            // Clears the rows so the same instance can run another export.
            _Zeilen.Clear();
        }
    }
}
