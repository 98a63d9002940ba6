/*
 * Base for turning one export row into a CSV line. Derived classes build the line in
 * ErstelleZeileAus using these helpers, which write null as an empty field and format numbers with
 * _NumberFormat.
 */
using System.Globalization;

namespace ElvoNex.Tools.CsvExport
{
    /// <summary>Macht aus einer Exportzeile eine CSV-Zeile; Zahlen im Format der abgeleiteten Klasse, leere Werte als leeres Feld.</summary>
    public abstract class CsvExportSatzErstellerBasis<T> : ICsvExportSatzErsteller<T>
    {
        protected NumberFormatInfo _NumberFormat = CultureInfo.InvariantCulture.NumberFormat;

        public abstract string ErstelleZeileAus(T zeile);

        protected string _FormatiereString(string wert)
        {
            // Semicolons become commas and line breaks become spaces, so a text value cannot add
            // fields or rows; for example, "a;b\nc" gives "a,b c".
            return wert == null ? string.Empty : wert.Replace(";", ",").Replace("\r", " ").Replace("\n", " ");
        }

        protected string _FormatiereDecimalAsString(decimal? wert)
        {
            return wert.HasValue ? wert.Value.ToString("0.00", _NumberFormat) : string.Empty;
        }

        protected string _FormatiereIntAsString(int? wert)
        {
            return wert.HasValue ? wert.Value.ToString(_NumberFormat) : string.Empty;
        }

        protected string _FormatiereBool(bool wert)
        {
            return wert ? "1" : "0";
        }
    }
}
