/*
 * Declares rendering a customer letter for a RetourenUebersicht as PDF bytes, wrapped in Ergebnis
 * of ReportParameterMailversand.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IPdfRetourenKundenanschreibenReportPresenter
    {
        Ergebnis<ReportParameterMailversand> ErstellePdfReportFuerRetourenKundenanschreibenInByteArray(ServerParameter serverParameter, RetourenUebersicht retourenUebersicht, Mkto mkto);
    }
}
