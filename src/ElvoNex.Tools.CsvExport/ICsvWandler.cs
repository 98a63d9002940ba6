/*
 * Contract that converts a sequence of source items into a list of rows.
 */
using System.Collections.Generic;

namespace ElvoNex.Tools.CsvExport
{
    public interface ICsvWandler<TQuelle, TZeile>
    {
        IList<TZeile> Wandle(IEnumerable<TQuelle> quelle);
    }
}
