using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ElvoNex.Resourcen;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Tools.CsvExport
{
    /// <summary>
    /// Schreibt Spalten als CSV (UTF-8, Trenner ";") in der Reihenfolge, in der sie stehen: zuerst die Kopfzeilen, dann je Zeile die Werte.
    /// Die Spalte mit der Ueberschrift der Artikelnummer bekommt das Format der Option 189. Der Ordner der Datei wird angelegt.
    /// </summary>
    public class CsvExportierer : ICsvExportierer
    {
        private const string _Trenner = ";";

        /// <summary>Die Eigenschaft einer Zeile zur Spalte: der BindingName, sonst der Feldname; ohne beide keine.</summary>
        public string ErmittlePropertyName(string bindingName, string feldname, string resourceKey)
        {
            if (!string.IsNullOrWhiteSpace(bindingName))
            {
                return bindingName;
            }
            // A blank Feldname yields null, and so does one starting with "B:".
            return string.IsNullOrWhiteSpace(feldname) || feldname.StartsWith("B:") ? null : feldname;
        }

        /// <summary>Der Wert der Eigenschaft je Element, nach Anzeigetyp: "Dezimal" mit zwei Stellen, "Datum" als dd.MM.yyyy.</summary>
        public IEnumerable<string> ErmittleZeilenFuerCsvExport<T>(IEnumerable<T> liste, string propertyName, string anzeigetyp)
        {
            // For an unknown propertyName, every element yields an empty string instead of
            // failing.
            var eigenschaft = typeof(T).GetProperty(propertyName);
            foreach (var element in liste)
            {
                var wert = eigenschaft == null ? null : eigenschaft.GetValue(element);
                if (wert is decimal && anzeigetyp == "Dezimal")
                {
                    // Example: 1234.5m gives "1234,50", with no thousands separator.
                    yield return ((decimal)wert).ToString("0.00", CultureInfo.GetCultureInfo("de-DE"));
                }
                else if (wert is DateTime && anzeigetyp == "Datum")
                {
                    yield return ((DateTime)wert).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    // A null value becomes an empty field.
                    yield return Convert.ToString(wert, CultureInfo.GetCultureInfo("de-DE")) ?? string.Empty;
                }
            }
        }

        public void SchreibeCsvDatei(CsvExportSchreiberEigenschaft eigenschaft)
        {
            // Backslashes are turned into the platform separator so the same Dateiname works
            // everywhere.
            var datei = eigenschaft.Dateiname.Replace('\\', Path.DirectorySeparatorChar);
            // Dateiname needs a directory part. An existing directory is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(datei));
            var artikelnummer = StaticsResourcen.Resourcen["ArtikelNr"];
            // Only the column whose header equals the localized ArtikelNr text is reformatted.
            // Column order stays as in Spalten.
            var spalten = eigenschaft.Spalten
                .Select(s => s.Kopfzeile == artikelnummer ? s.Zeilen.Select(z => z.FormatiereAus(eigenschaft.ArtikelNummernFormat)).ToList() : s.Zeilen)
                .ToList();
            var text = new StringBuilder();
            text.AppendLine(string.Join(_Trenner, eigenschaft.Spalten.Select(s => _Feld(s.Kopfzeile))));
            // Row count is the longest column. Example: columns of 3 and 5 values give 5 lines,
            // and the shorter column gets 2 empty fields. With no columns, only an empty header
            // line is written.
            var anzahl = spalten.Count == 0 ? 0 : spalten.Max(s => s.Count);
            for (var i = 0; i < anzahl; i++)
            {
                text.AppendLine(string.Join(_Trenner, spalten.Select(s => _Feld(i < s.Count ? s[i] : string.Empty))));
            }
            // UTF-8 without BOM, and an existing file is overwritten.
            File.WriteAllText(datei, text.ToString(), new UTF8Encoding(false));
        }

        private static string _Feld(string text)
        {
            text = text ?? string.Empty;
            // Only fields containing ";", a quote or a line break are quoted, with inner quotes
            // doubled: a"b becomes "a""b".
            return text.IndexOfAny(new[] { ';', '"', '\n', '\r' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
