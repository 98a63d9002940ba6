/*
 * Booking result holding the error object and the IBuchungWareneingang booking it belongs to.
 */
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Datenzugriff
{
    public class BuchungsergebnisWareneingang : IBuchungsergebnis
    {
        public FehlerObjekt Buchungsfehler { get; set; }

        public IBuchungWareneingang Buchung { get; set; }
    }
}
