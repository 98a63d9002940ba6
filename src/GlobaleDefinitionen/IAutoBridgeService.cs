/*
 * WCF contract for a CSV import carried out in separate calls. Every call except
 * HoleLetzteAuswertungsdaten names the file by dateiname, and each returns an Ergebnis, some
 * carrying AutoBridge data for display.
 */
using System.ServiceModel;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen;

namespace GlobaleDefinitionen
{
    /// <summary>Der Standardbridge-Import einer CSV-Datei: hochladen, einlesen, pruefen, Stammdaten und Artikel anlegen, Fehler exportieren, loeschen.</summary>
    [ServiceContract]
    public interface IAutoBridgeService
    {
        /// <summary>
        /// The file content travels as a byte array with its name, and the later calls pass that
        /// name alone.
        /// </summary>
        [OperationContract]
        Ergebnis<AutoBridge> LadeCsvDateiHoch(ServerParameter serverParameter, string dateiname, byte[] csvDateiInhalt);

        [OperationContract]
        Ergebnis ImportiereDatei(ServerParameter serverParameter, string dateiname);

        [OperationContract]
        Ergebnis<AutoBridge> PruefeUndErgaenzeImportierteDaten(ServerParameter serverParameter, string dateiname);

        [OperationContract]
        Ergebnis StammdatenAnlegen(ServerParameter serverParameter, string dateiname);

        [OperationContract]
        Ergebnis<AutoBridge> ArtikelAnlegen(ServerParameter serverParameter, string dateiname);

        /// <summary>
        /// The only step whose result carries a string.
        /// </summary>
        [OperationContract]
        Ergebnis<string> FehlerhafteDatensaetzeExportieren(ServerParameter serverParameter, string dateiname);

        /// <summary>
        /// The only operation here that takes no file name.
        /// </summary>
        [OperationContract]
        Ergebnis<AutoBridge> HoleLetzteAuswertungsdaten(ServerParameter serverParameter);

        [OperationContract]
        Ergebnis Loeschen(ServerParameter serverParameter, string dateiname);
    }
}
