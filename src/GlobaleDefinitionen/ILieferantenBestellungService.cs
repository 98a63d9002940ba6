/*
 * WCF contract for the supplier order overview. The list operation loads orders by filter, and the
 * details operation loads positions for a set of order numbers. The status, booking and mail
 * operations then act on order numbers, detail rows or loaded orders. Order numbers travel as int
 * lists, so one call covers several orders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Bestelluebersicht. LieferantenBestellungImplementation traegt [OperationBehavior], darum erbt
    /// diese Schnittstelle nicht IImplementation&lt;LieferantenBestellung&gt; (Mono).</summary>
    [ServiceContract]
    public interface ILieferantenBestellungService
    {
        /// <summary>
        /// bearbeitungsDatum is nullable, so the date filter can be left out; the string filters
        /// and keySaison are separate arguments.
        /// </summary>
        [OperationContract]
        ObservableCollection<LieferantenBestellung> LadeLieferantenBestellungListe(ServerParameter parameter, bool alleOffenenBestellungenAnzeigen,
            bool alleAuftragpositionenAnzeigen, string lieferantenArtikelNummer, string eigeneArtikelNummer, DateTime? bearbeitungsDatum,
            string bestellEigenschaft, string belegnummer, string modell, int keySaison);

        /// <summary>
        /// Takes the order numbers together with the same article-number and model filters that the
        /// list call accepts.
        /// </summary>
        [OperationContract]
        ObservableCollection<LieferantenBestellungDetails> LadeLieferantenBestellungDetails(ServerParameter parameter, List<int> bestellNummern,
            bool alleAuftragpositionenAnzeigen, string lieferantenArtikelNummer, string eigeneArtikelNummer, string artikelModell);

        [OperationContract]
        FehlerObjekt SetzeAufBestellt(ServerParameter parameter, List<int> bestellNummern);

        [OperationContract]
        FehlerObjekt FuehreBestellungDurch(ServerParameter parameter, List<int> bestellNummern);

        /// <summary>
        /// Takes the selected detail rows and returns a list of the same row type inside an
        /// Ergebnis.
        /// </summary>
        [OperationContract]
        Ergebnis<IList<LieferantenBestellungDetails>> BucheDispoMinusFuerAusgewaehlteAuftraege(ServerParameter serverParameter,
            IList<LieferantenBestellungDetails> bestellungDetails);

        [OperationContract]
        Ergebnis<List<LieferantenBestellung>> LadeLieferantenBestellungenFuer(ServerParameter serverParameter, List<int> bestellnummern);

        /// <summary>
        /// Takes the loaded orders and an Mkto, and the three booleans set per-branch output, sort
        /// order and the branch address; the result is text in an Ergebnis.
        /// </summary>
        [OperationContract]
        Ergebnis<string> VersendeLieferantenBestellungenEmail(ServerParameter serverParameter, ObservableCollection<LieferantenBestellung> lieferantenBestellungListe,
            Mkto mkto, bool filialweiseDrucken, bool sortierungFilialeArtikel, bool mitfilialAdresse);
    }
}
