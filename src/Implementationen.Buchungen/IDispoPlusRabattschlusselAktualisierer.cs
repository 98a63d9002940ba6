/*
 * Declares an update of one IBuchungDispoPlus from RabattKalkulationPosition entries, reporting
 * through FehlerObjekt; database access comes through Initialisiere.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IDispoPlusRabattschlusselAktualisierer
    {
        void Initialisiere(IDbZugriff dbZugriff);

        FehlerObjekt Aktualisiere(IBuchungDispoPlus buchungen, IList<RabattKalkulationPosition> rabatte);
    }
}
