using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace ElvoNex.Tools.CsvExport
{
    /// <summary>
    /// Schreibt Zeilen als CSV (UTF-8, Trenner ";"): eine Kopfzeile mit den Namen der Eigenschaften von T, dann je Zeile ihre Werte.
    /// Werte mit Trenner, Anfuehrungszeichen oder Zeilenumbruch stehen in Anfuehrungszeichen.
    /// </summary>
    public class CsvDateiErsteller<T> : ICsvDateiErsteller<T>
    {
        private const string _Trenner = ";";

        public void Erstelle(IEnumerable<T> zeilen, string dateiname)
        {
            // Columns follow the order of GetProperties, which .NET does not guarantee.
            var eigenschaften = typeof(T).GetProperties();
            var text = new StringBuilder();
            text.AppendLine(string.Join(_Trenner, eigenschaften.Select(x => x.Name)));
            foreach (var zeile in zeilen)
            {
                text.AppendLine(string.Join(_Trenner, eigenschaften.Select(x => _Feld(x.GetValue(zeile)))));
            }
            // Backslashes become the platform separator. The file is UTF-8 without BOM and
            // replaces any existing file.
            File.WriteAllText(dateiname.Replace('\\', Path.DirectorySeparatorChar), text.ToString(), new UTF8Encoding(false));
        }

        private static string _Feld(object wert)
        {
            // Null becomes an empty field. Example: a"b is written as "a""b".
            var text = Convert.ToString(wert, CultureInfo.InvariantCulture) ?? string.Empty;
            return text.IndexOfAny(new[] { ';', '"', '\n', '\r' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
