/*
 * Result of the uniform delivery date call, carrying only the booking's errors.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Edifact.Export
{
    public class BuchungsergebnisEinheitlicherLiefertermin : IBuchungsergebnis
    {
        public FehlerObjekt Buchungsfehler { get; set; }
    }
}
