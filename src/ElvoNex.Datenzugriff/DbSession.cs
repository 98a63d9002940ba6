/*
 * Runs one unit of work on a freshly created IDbZugriff inside a single transaction. The factory
 * delegate supplies the access object, the action uses it, and the returned errors decide between
 * commit and rollback.
 */
using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Fuehrt eine Aktion in einer Transaktion aus: Fehler oder Ausnahme rollen zurueck, sonst wird bestaetigt.</summary>
    public class DbSession : IDbSession
    {
        private readonly Func<IDbZugriff> _ErzeugeDbZugriff;

        public DbSession(Func<IDbZugriff> erzeugeDbZugriff)
        {
            _ErzeugeDbZugriff = erzeugeDbZugriff;
        }

        public FehlerObjekt FuehreInTransaktionAus(Func<IDbZugriff, FehlerObjekt> aktion)
        {
            // A new access object on each call gives each call its own connection and transaction.
            var dbZugriff = _ErzeugeDbZugriff();
            dbZugriff.TransaktionStartet();
            try
            {
                // A null result counts as no errors and is committed.
                var fehler = aktion(dbZugriff) ?? new FehlerObjekt();
                if (fehler.HatFehler())
                {
                    dbZugriff.TransaktionAbbrechen();
                }
                else
                {
                    dbZugriff.TransaktionBeendet();
                }
                return fehler;
            }
            catch
            {
                // The rollback runs before the exception is rethrown unchanged.
                dbZugriff.TransaktionAbbrechen();
                throw;
            }
        }

        public void FuehreInTransaktionAus(Action<IDbZugriff> aktion)
        {
            // An action without a result commits unless it throws.
            FuehreInTransaktionAus(dbZugriff =>
            {
                aktion(dbZugriff);
                return new FehlerObjekt();
            });
        }
    }
}
