/*
 * Ergebnis subclass that adds Daten, the report positions; Daten stays null until it is assigned.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen
{
    /// <summary>Die Report-Positionen einer Aktion.</summary>
    public class PmaArtikellisteReportErgebnis : Ergebnis
    {
        public IList<PmaArtikellisteReportPosition> Daten { get; set; }
    }
}
