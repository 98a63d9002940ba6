using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Schluessel der Retourenpositionen (rvwp), die LagerRetourenFilialverschiebung angelegt hat.</summary>
    public class BuchungsergebnisLagerRetourenFilialverschiebung : IBuchungsergebnis
    {
        public FehlerObjekt Buchungsfehler { get; set; }
        public IList<int> SchluesselRetourenpositionen { get; set; }
    }
}
