/*
 * Runs the stock return branch transfer booking. Execute takes no IDbZugriff, so
 * InitialisiereAusfuehrer has to hand one in first.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAusfuehrerLagerRetourenFilialverschiebung
    {
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);

        BuchungsergebnisLagerRetourenFilialverschiebung Execute(ServerParameter serverParameter, IBuchungsparameterLagerRetourenFilialverschiebung parameter);
    }
}
