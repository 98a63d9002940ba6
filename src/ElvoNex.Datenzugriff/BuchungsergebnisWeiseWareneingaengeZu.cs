/*
 * Booking result that carries only an error object, FehlerObjekt.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class BuchungsergebnisWeiseWareneingaengeZu : IBuchungsergebnis
    {
        public FehlerObjekt Buchungsfehler { get; set; }
    }
}
