/*
 * WCF contract for selections: loading them for editing, taking them back, invoicing them, and
 * fetching the default branch for documents.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IAuswahlService
    {
        [OperationContract]
        ObservableCollection<Auswahl> HoleAlleZurBearbeitungFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        /// <summary>
        /// Takes Auswahl objects, whereas IAuswahlRuecknahmeService.Buche takes
        /// BuchungAuswahlRuecknahme bookings.
        /// </summary>
        [OperationContract]
        FehlerObjekt NehmeAuswahlenZurueck(ServerParameter parameter, IList<Auswahl> auswahlen);

        /// <summary>
        /// Matches IAuswahlInRechnungAufloeser.Erstelle parameter for parameter.
        /// </summary>
        [OperationContract]
        ErgebnisListe ErstelleRechnungenFuer(ServerParameter parameter, IList<Auswahl> auswahlen, int keyFili, bool auswahlenZusammenfassen);

        [OperationContract]
        Fili HoleStandardfilialeFuerBelege(ServerParameter parameter);
    }
}
