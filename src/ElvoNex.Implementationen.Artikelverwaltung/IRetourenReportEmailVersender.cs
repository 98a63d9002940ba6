/*
 * Declares building return documents for several RetourenUebersicht entries and mailing them to
 * suppliers, returning Ergebnis of string.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IRetourenReportEmailVersender
    {
        Ergebnis<string> ErmittleRetourenbelegeUndSendePerMailAnLieferanten(ServerParameter serverParameter, List<RetourenUebersicht> retourenUebersichtListe, Mkto mkto);
    }
}
