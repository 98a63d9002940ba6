using System.Collections.Generic;
using System.Text;

namespace ElvoNex.Tools.CsvExport
{
    /// <summary>
    /// DateiSchreiber passes the path through DateiBasisOperationen.Pfad before appending.
    /// </summary>
    public interface IDateiSchreiber
    {
        /// <summary>Haengt die Zeilen an die Datei an (legt sie an, wenn es sie nicht gibt).</summary>
        void Schreibe(IList<string> zeilen, string datei, Encoding encoding);
    }
}
