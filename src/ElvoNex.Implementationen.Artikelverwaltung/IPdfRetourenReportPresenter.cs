/*
 * Declares rendering a RetourenUebersicht as a PDF report, wrapped in Ergebnis of
 * ReportParameterMailversand.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IPdfRetourenReportPresenter
    {
        Ergebnis<ReportParameterMailversand> ErstellePdfReportFuerRetourenInByteArray(ServerParameter serverParameter, RetourenUebersicht retourenUebersicht, Mkto mkto);
    }
}
