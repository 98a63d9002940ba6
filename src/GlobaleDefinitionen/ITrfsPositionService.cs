using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Transfers zwischen Filialen: Positionen lesen, Eingang, Storno und Retoure buchen. BucheTransfersAsync bucht im Hintergrund
    /// und schreibt Fehler in das Anfrageprotokoll, dessen Dienst der Aufrufer im Prozess uebergibt; darum ist es keine WCF-Operation.
    /// </summary>
    [ServiceContract]
    public interface ITrfsPositionService
    {
        [OperationContract]
        TransfereingangBuchungsergebnis HoleTransferPositionFuer(ServerParameter serverParameter, string belegnummer);

        [OperationContract]
        ObservableCollection<TrfsPosition> HoleTransferPositionenFuer(ServerParameter serverParameter, List<string> belegnummern);

        [OperationContract]
        TransfereingangBuchungsergebnis HoleAlleFuerFilterSuchParameter(ServerParameter serverParameter, TrfsAuswahlFilterParameter auswahlFilterParameter);

        [OperationContract]
        TransfereingangBuchungsergebnis BucheTransferRetoure(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);

        [OperationContract]
        TransfereingangBuchungsergebnis BucheTransferStornos(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen, TrfsStornoTypEnum stornoTyp);

        [OperationContract]
        TransfereingangBuchungsergebnis BucheTransfers(ServerParameter serverParameter, IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);

        FehlerObjekt BucheTransfersAsync(ServerParameter serverParameter, string lieferscheinNummer, IReqlService reqlService, Reql requestLog);
    }
}
