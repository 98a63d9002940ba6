/*
 * Runs the invoice discount distribution booking. Its IDbZugriff arrives through
 * InitialisiereAusfuehrer, because Execute takes none.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAusfuehrerVerteileRechnungsrabatte
    {
        BuchungsergebnisVerteileRechnungsrabatte Execute(ServerParameter serverParameter, BuchungsparameterVerteileRechnungsrabatte parameter);
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);
    }
}
