/*
 * Declares building order-letter documents for a list of supplier orders and mailing them, with
 * flags for per-branch printing, sorting and branch address.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IBestellbriefReportEmailVersender
    {
        Ergebnis<string> ErmittleBestellbriefbelegeUndSendePerMailAnLieferanten(ServerParameter serverParameter, List<LieferantenBestellung> lieferantenBestellungListe, Mkto mkto, bool filialweiseDrucken, bool sortierungFilialeArtikel, bool mitfilialAdresse);
    }
}
