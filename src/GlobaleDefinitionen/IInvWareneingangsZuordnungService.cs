/*
 * WCF writes for wezi assignments: saving from an InvPositionenUndWareneingang, and releasing
 * either per invoice position or per invoice head.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Speichert und hebt Zuordnungen (wezi) von Rechnungspositionen zu Wareneingaengen auf.</summary>
    [ServiceContract]
    public interface IInvWareneingangsZuordnungService
    {
        [OperationContract]
        FehlerObjekt SpeichereZuordnungen(ServerParameter serverParameter, InvPositionenUndWareneingang zuordnungen);

        /// <summary>
        /// Same signature as IInvZuordnungService.HebeZuordnungenAufFuerInvRechnungsposition.
        /// </summary>
        [OperationContract]
        FehlerObjekt HebeZuordnungenAufFuerInvRechnungsposition(ServerParameter serverParameter, IList<InvRechnungsposition> rechnungspositionen, InvRechnungsBuchungsParameter buchungsParameter);

        /// <summary>
        /// Releasing per head takes whole InvRechnungskopf lists with the same booking parameters.
        /// </summary>
        [OperationContract]
        FehlerObjekt HebeZuordnungenAufFuerRechnungskopf(ServerParameter serverParameter, IList<InvRechnungskopf> rechnungen, InvRechnungsBuchungsParameter buchungsParameter);
    }
}
