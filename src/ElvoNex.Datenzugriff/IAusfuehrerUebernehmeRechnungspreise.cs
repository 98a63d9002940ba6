/*
 * Runs the invoice price takeover booking. Its IDbZugriff arrives through InitialisiereAusfuehrer,
 * because Execute takes none.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAusfuehrerUebernehmeRechnungspreise
    {
        BuchungsergebnisUebernehmeRechnungspreise Execute(ServerParameter serverParameter, BuchungsparameterUebernehmeRechnungspreise parameter);
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);
    }
}
