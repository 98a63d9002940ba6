/*
 * Runs an action in a transaction, either returning the action's FehlerObjekt or returning
 * nothing.
 */
using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IDbSession
    {
        FehlerObjekt FuehreInTransaktionAus(Func<IDbZugriff, FehlerObjekt> aktion);
        void FuehreInTransaktionAus(Action<IDbZugriff> aktion);
    }
}
