/*
 * WCF operations on InvRechnungskopf: search by InvFilterParameter, then check, reconcile, set
 * done or reset. Each batch write returns one FehlerObjekt for the whole list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Rechnungskoepfe der Rechnungskontrolle: suchen, pruefen, abgleichen, erledigt setzen und zuruecksetzen.</summary>
    [ServiceContract]
    public interface IInvRechnungskopfService
    {
        [OperationContract]
        ObservableCollection<InvRechnungskopf> HoleAlleFuerFilterSuchParameter(ServerParameter serverParameter, InvFilterParameter filterParameter);

        /// <summary>
        /// Pruefe takes an IEnumerable, while the other batch operations take an IList.
        /// </summary>
        [OperationContract]
        FehlerObjekt Pruefe(ServerParameter serverParameter, IEnumerable<InvRechnungskopf> rechnungskoepfe);

        /// <summary>
        /// Reconciling also needs InvRechnungsBuchungsParameter, the same type the assignment
        /// services take when releasing.
        /// </summary>
        [OperationContract]
        FehlerObjekt RechnungenAbgleichen(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungskoepfe, InvRechnungsBuchungsParameter rechnungsBuchungsParameter);

        [OperationContract]
        FehlerObjekt SetzeAufErledigt(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungskoepfe);

        [OperationContract]
        FehlerObjekt SetzeZurueck(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungskoepfe);
    }
}
