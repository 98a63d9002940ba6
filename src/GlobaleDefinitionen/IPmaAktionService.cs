/*
 * Heads travel as Pmak and the fuller action as PmaAktion. Heads are listed all, current or
 * expired and read by key. Article selections come back as PreismodulArtikelErgebnis for a new
 * action, an existing one, reloaded deactivated articles or one article. Saving and closing both
 * take keyPmakKopieVon.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Preismodul-Aktionen (PMA): Koepfe lesen, speichern und loeschen, Artikel fuer eine Aktion waehlen, die Aktion mit
    /// ihren Positionen speichern und abschliessen, die Reduzierungsmatrix laden und speichern.
    /// </summary>
    [ServiceContract]
    public interface IPmaAktionService
    {
        [OperationContract]
        ObservableCollection<Pmak> HoleAlleKopfdaten(ServerParameter serverParameter);

        [OperationContract]
        ObservableCollection<Pmak> HoleAlleNichtAbgelaufendenKopfdaten(ServerParameter serverParameter);

        [OperationContract]
        ObservableCollection<Pmak> HoleAlleAbgelaufendenKopfdaten(ServerParameter serverParameter);

        /// <summary>
        /// Returns a single Pmak, whereas IPmakService.HoleKopfFuer returns a collection.
        /// </summary>
        [OperationContract]
        Pmak HoleKopfFuer(ServerParameter serverParameter, int keyPmak);

        /// <summary>
        /// Takes the whole Pmak head, not only its key.
        /// </summary>
        [OperationContract]
        FehlerObjekt LoescheKopf(ServerParameter serverParameter, Pmak kopf);

        [OperationContract]
        PreismodulArtikelErgebnis HolePreismodulArtikel(ServerParameter serverParameter, Pmak aktion);

        [OperationContract]
        PreismodulArtikelErgebnis HolePreismodulVorhandeneAktionArtikel(ServerParameter serverParameter, Pmak aktion);

        [OperationContract]
        PreismodulArtikelErgebnis LadeDeaktivierteArtikelNach(ServerParameter serverParameter, Pmak aktion);

        [OperationContract]
        PreismodulArtikelErgebnis HoleEinzelnenArtikel(ServerParameter serverParameter, Pmak aktion, int keyAgru, int maxKeyPmap);

        /// <summary>
        /// Matrix lists are read and saved per ReduzierungsMatrixTyp, and saving takes the whole
        /// collection at once.
        /// </summary>
        [OperationContract]
        ObservableCollection<PreisAenderungsMatrix> HoleReduzierungsMatrixListe(ServerParameter serverParameter, ReduzierungsMatrixTyp typ);

        [OperationContract]
        FehlerObjekt SpeichereMatrixListe(ServerParameter serverParameter, ObservableCollection<PreisAenderungsMatrix> liste, ReduzierungsMatrixTyp typ);

        [OperationContract]
        FehlerObjekt SpeichereAktion(ServerParameter serverParameter, PmaAktion aktion, int keyPmakKopieVon);

        [OperationContract]
        FehlerObjekt SpeichereKopf(ServerParameter serverParameter, Pmak kopf);

        /// <summary>
        /// Closing adds etikettenTyp and the two print-job flags to the inputs of SpeichereAktion.
        /// </summary>
        [OperationContract]
        FehlerObjekt SchliesseAktionAb(ServerParameter serverParameter, PmaAktion aktion, int keyPmakKopieVon, string etikettenTyp, bool druckJobErstellen, bool neuerDruckJob);
    }
}
