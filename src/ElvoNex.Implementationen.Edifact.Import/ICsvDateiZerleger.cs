using System;
using System.Collections.Generic;

namespace ElvoNex.Implementationen.Edifact.Import
{
    public interface ICsvDateiZerleger<T>
    {
        char Trennzeichen { get; set; }

        /// <summary>Eine fehlerhafte Zeile bricht den Import nicht ab, sondern kommt mit ihrem Fehler (TrageFehlerEin) in die Liste.</summary>
        bool ZeilenEinzelnImportieren { get; set; }

        event Action<T, string> TrageOriginalzeileEin;
        event Action<T, string, string> TrageFehlerEin;

        IList<T> Zerlege(string dateiname);
    }
}
