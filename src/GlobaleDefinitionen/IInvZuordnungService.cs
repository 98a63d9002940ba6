/*
 * WCF operations for assigning invoice positions to goods receipts: load the positions with their
 * receipts for a head (ivod, ivok), load available and already assigned receipts for an article,
 * assign, and release. The InvPositionenUndWareneingang returned by the loaders is the same type
 * that OrdneWareneingaengeZu takes back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Zuordnung von Rechnungspositionen zu Wareneingaengen in der Rechnungskontrolle.</summary>
    [ServiceContract]
    public interface IInvZuordnungService
    {
        /// <summary>
        /// Plural form: positionsKeys names several positions in one string, while
        /// HolePositionUndWareneingangFuer takes a single int keyIvop.
        /// </summary>
        [OperationContract]
        InvPositionenUndWareneingang HolePositionenUndWareneingangFuer(ServerParameter serverParameter, int ivokKeyIvod, short ivokKeyIvok, string positionsKeys);

        [OperationContract]
        InvPositionenUndWareneingang HolePositionUndWareneingangFuer(ServerParameter serverParameter, int keyIvod, short keyIvok, int keyIvop);

        /// <summary>
        /// Same signature as IInvWareneingangService.HoleWareneingaenge.
        /// </summary>
        [OperationContract]
        ObservableCollection<InvWareneingang> HoleWareneingaenge(ServerParameter serverParameter, int keyagru, int keyivod, short keyivok, int keyLief, string posrefliste, DateTime rechnungsdatum);

        [OperationContract]
        ObservableCollection<InvWareneingang> HoleZugeordneteWareneingaenge(ServerParameter serverParameter, int ivokKeyIvod, short ivokKeyIvok, int keyagru);

        [OperationContract]
        FehlerObjekt OrdneWareneingaengeZu(ServerParameter serverParameter, InvPositionenUndWareneingang positionenUndWareneingang);

        [OperationContract]
        FehlerObjekt HebeZuordnungenAufFuerInvRechnungsposition(ServerParameter serverParameter, IList<InvRechnungsposition> rechnungspositionen, InvRechnungsBuchungsParameter buchungsParameter);
    }
}
