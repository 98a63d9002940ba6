/*
 * Declares three booking entry points, two over IBuchung lists and one over a single IBuchung,
 * each returning FehlerObjekt, with database access passed in separately.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IDispoImplementation
    {
        void InitialisiereDispoImplementation(IDbZugriff dbZugriff);

        FehlerObjekt Buche(IList<IBuchung> buchungen);

        FehlerObjekt BucheDispoplusMitErweitertenRabatten(IList<IBuchung> buchungen);

        FehlerObjekt BucheDisposEinzeln(IBuchung buchung);
    }
}
