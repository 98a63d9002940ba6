/*
 * Declares an update over BuchungDispoPlus lists that reports through FehlerObjekt, with database
 * access handed over by a separate initialising method.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    public interface IDispoMengenAktualisierer
    {
        void InitialisiereDispoMengenAktualisierer(IDbZugriff dbZugriff);

        FehlerObjekt Aktualisiere(ServerParameter parameter, IList<BuchungDispoPlus> buchungen);
    }
}
