/*
 * Contract with three separately callable steps: finding a property name from binding name, field
 * name or resource key, gathering one property's lines from a list, and writing the file.
 */
using System.Collections.Generic;

namespace ElvoNex.Tools.CsvExport
{
    /// <summary>Schreibt eine Liste spaltenweise als CSV-Datei.</summary>
    public interface ICsvExportierer
    {
        string ErmittlePropertyName(string bindingName, string feldname, string resourceKey);
        IEnumerable<string> ErmittleZeilenFuerCsvExport<T>(IEnumerable<T> liste, string propertyName, string anzeigetyp);
        void SchreibeCsvDatei(CsvExportSchreiberEigenschaft eigenschaft);
    }
}
