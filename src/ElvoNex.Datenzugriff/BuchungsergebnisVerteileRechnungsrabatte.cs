/*
 * Booking result that carries only an error object, FehlerObjekt.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public class BuchungsergebnisVerteileRechnungsrabatte : IBuchungsergebnis
    {
        public FehlerObjekt Buchungsfehler { get; set; }
    }
}
