/*
 * Appends the lines, in the caller's encoding, to the path that DateiBasisOperationen.Pfad
 * resolves from the given file name.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using GlobaleDefinitionen;

namespace ElvoNex.Tools.CsvExport
{
    public class DateiSchreiber : IDateiSchreiber
    {
        public void Schreibe(IList<string> zeilen, string datei, Encoding encoding)
        {
            File.AppendAllLines(DateiBasisOperationen.Pfad(datei), zeilen, encoding);
        }
    }
}
