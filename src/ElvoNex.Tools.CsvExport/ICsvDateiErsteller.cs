/*
 * Contract that writes a sequence of T rows into the named file.
 */
using System.Collections.Generic;

namespace ElvoNex.Tools.CsvExport
{
    public interface ICsvDateiErsteller<T>
    {
        void Erstelle(IEnumerable<T> zeilen, string dateiname);
    }
}
