using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Fuehrt Buchungen aus; die Fehler kommen in das uebergebene Fehlerobjekt.</summary>
    public interface IBuchungsverarbeiter
    {
        void InitialisiereVerarbeiter(IDbZugriff dbZugriff);
        void Buche(IList<IBuchung> buchungen, FehlerObjekt fehler);
    }
}
