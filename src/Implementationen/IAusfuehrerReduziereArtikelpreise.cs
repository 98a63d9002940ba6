/*
 * Contract for the article price reduction executor: InitialisiereAusfuehrer supplies database
 * access, then Execute runs with the booking parameters.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAusfuehrerReduziereArtikelpreise
    {
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);
        ErgebnisReduziereArtikelpreise Execute(ServerParameter serverParameter, IBuchungsparameterReduziereArtikelpreise buchungsparameter);
    }
}
