/*
 * Runs the goods receipt assignment booking. Its IDbZugriff arrives through
 * InitialisiereAusfuehrer, because Execute takes none.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAusfuehrerWeiseWareneingaengeZu
    {
        BuchungsergebnisWeiseWareneingaengeZu Execute(ServerParameter serverParameter, BuchungsparameterWeiseWareneingaengeZu parameter);
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);
    }
}
