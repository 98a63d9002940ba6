/*
 * Declares rendering one supplier order as a PDF order letter, returned as
 * ReportParameterMailversand in Ergebnis, with layout flags and Mkto.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IPdfBestellbriefReportPresenter
    {
        Ergebnis<ReportParameterMailversand> ErstellePdfReportFuerBestellbriefInByteArray(ServerParameter serverParameter, LieferantenBestellung lieferantenBestellung, bool filialweiseDrucken, bool sortierungFilialeArtikel, bool mitFilialAdresse, Mkto mkto);
    }
}
