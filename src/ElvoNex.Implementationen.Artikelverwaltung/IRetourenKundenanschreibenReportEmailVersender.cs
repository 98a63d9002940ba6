/*
 * Declares building the customer letter for a RetourenUebersicht and mailing it to the given
 * customer address.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IRetourenKundenanschreibenReportEmailVersender
    {
        Ergebnis<string> ErmittleRetourenKundenanschreibenUndSendePerMailAnKunde(ServerParameter serverParameter, RetourenUebersicht retourenUebersicht, Mkto mkto, string kundenEmailadresse);
    }
}
