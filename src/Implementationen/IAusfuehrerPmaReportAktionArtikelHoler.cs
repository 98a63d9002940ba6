/*
 * InitialisiereAusfuehrer receives an IDbZugriff, and Execute turns report parameters plus a
 * ServerParameter into a PmaArtikellisteReportErgebnis.
 */
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen;

using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IAusfuehrerPmaReportAktionArtikelHoler
    {
        void InitialisiereAusfuehrer(IDbZugriff dbZugriff);
        PmaArtikellisteReportErgebnis Execute(ServerParameter serverParameter, PmaArtikellisteReportHolenParameter reportParameter);
    }
}
