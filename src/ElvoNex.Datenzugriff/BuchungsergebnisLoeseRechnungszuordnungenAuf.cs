/*
 * Booking result that carries only an error object, FehlerObjekt.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class BuchungsergebnisLoeseRechnungszuordnungenAuf : IBuchungsergebnis
    {
        public FehlerObjekt Buchungsfehler { get; set; }
    }
}
