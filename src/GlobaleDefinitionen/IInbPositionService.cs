/*
 * WCF operations on InbPosition rows: a filtered list, a count, booking of one or several
 * positions, and setting the status to done.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Nachbearbeitung der Kassenimportpositionen (imda): anzeigen, buchen, als erledigt kennzeichnen.</summary>
    [ServiceContract]
    public interface IInbPositionService
    {
        [OperationContract]
        FehlerObjekt Buche(ServerParameter serverParameter, InbPosition inbPosition);

        [OperationContract]
        int HoleAnzahl(ServerParameter serverParameter);

        /// <summary>
        /// Takes a batch and returns an Ergebnis that wraps a list of InbPosition, whereas the
        /// single Buche returns only a FehlerObjekt.
        /// </summary>
        [OperationContract]
        Ergebnis<List<InbPosition>> BucheFallsMoeglich(ServerParameter serverParameter, List<InbPosition> inbPositionen);

        [OperationContract]
        FehlerObjekt SetzeStatusAufErledigt(ServerParameter serverParameter, InbPosition inbPosition);

        [OperationContract]
        ObservableCollection<InbPosition> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
