/*
 * The returns overview works through these operations. Vouchers are created or blocked per
 * keyRvwp, and a single return is read and saved. Supplier answers and customer status are
 * recorded, and the list comes back as JSON or CSV for an RvwUebersichtFilterParameter. Stock
 * return quantities are corrected. Return documents and customer letters are sent with an Mkto.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Retourenuebersicht (RE-01/02/05/07/08/09). Ohne IImplementation (Mono: die Klasse hat [OperationBehavior]-Methoden).</summary>
    [ServiceContract]
    public interface IRetourenUebersichtService
    {
        /// <summary>
        /// Same parameters and return type as IRetourePositionService.ErstelleGutschein.
        /// </summary>
        [OperationContract]
        RetourenGutscheinErstellenAntwort ErzeugeGutschein(ServerParameter serverParameter, int keyRvwp, decimal gutscheinwert);

        [OperationContract]
        FehlerObjekt SperreGutschein(ServerParameter serverParameter, int keyRvwp, int keyGuts);

        [OperationContract]
        FehlerObjekt SpeichereRetoure(ServerParameter serverParameter, RetourePosition retoure);

        [OperationContract]
        ObservableCollection<Batb> HoleRetourenBelegtexte(ServerParameter serverParameter);

        [OperationContract]
        RetourePosition HoleRetourenPosition(ServerParameter serverParameter, int keyRvwp);

        [OperationContract]
        FehlerObjekt SpeichereFuerKundenanschreiben(ServerParameter serverParameter, RetourePosition retoure);

        [OperationContract]
        RvwAntwortErgebnis SpeichereLieferantenantwort(ServerParameter serverParameter, RvwLieferantenAntwort rvwLieferantenantwort);

        /// <summary>
        /// Same as SpeichereLieferantenantwort with an explicit menge.
        /// </summary>
        [OperationContract]
        RvwAntwortErgebnis SpeichereLieferantenantwortMitMenge(ServerParameter serverParameter, RvwLieferantenAntwort rvwLieferantenantwort, int menge);

        /// <summary>
        /// Receives and returns the same RvwpKundenStatus type.
        /// </summary>
        [OperationContract]
        RvwpKundenStatus SetzeKundenStatus(ServerParameter parameter, RvwpKundenStatus rvwpKundenStatus);

        /// <summary>
        /// JSON and CSV both come back as plain strings, without an Ergebnis wrapper.
        /// </summary>
        [OperationContract]
        string HoleAlleAlsJsonFuerFilter(ServerParameter parameter, RvwUebersichtFilterParameter filterParameter);

        [OperationContract]
        string HoleAlleAlsCsvFuerExport(ServerParameter serverParameter, RvwUebersichtFilterParameter filterParameter);

        [OperationContract]
        RvwAntwortErgebnis KorrigiereBuchungsmengeFuerLageretouren(ServerParameter serverParameter, BuchungMengenKorrekturFuerLagerRetoure position);

        /// <summary>
        /// The list variant sends for several overview entries; VersendeKundenretoureAnschreiben
        /// sends for one entry to empfaengerMailAdresse.
        /// </summary>
        [OperationContract]
        Ergebnis<string> VersendeRetourenBeleg(ServerParameter serverParameter, ObservableCollection<RetourenUebersicht> retourenUebersichtListe, Mkto mkto);

        [OperationContract]
        Ergebnis<string> VersendeKundenretoureAnschreiben(ServerParameter serverParameter, Mkto mkto, string empfaengerMailAdresse, RetourenUebersicht retourenUebersicht);
    }
}
