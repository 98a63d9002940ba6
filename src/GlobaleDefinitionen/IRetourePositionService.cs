/*
 * WCF contract for return positions addressed by keyRvwp: reading one, updating many, booking with
 * size list or as series, saving, and creating or blocking vouchers.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IRetourePositionService
    {
        [OperationContract]
        RetourePosition HoleRetoureFuer(ServerParameter serverParameter, int keyRvwp);

        /// <summary>
        /// Takes many keyRvwp values together with a single RvwListenUpdate.
        /// </summary>
        [OperationContract]
        FehlerObjekt UpdateListe(ServerParameter serverParameter, IList<int> keyRvwp, RvwListenUpdate updateParameter);

        /// <summary>
        /// Booking answers with LagerretoureBuchenAntwort rather than FehlerObjekt, for one
        /// position here or a list in SpeichereSerienretoure.
        /// </summary>
        [OperationContract]
        LagerretoureBuchenAntwort SpeichereRetourenMitGroessenListe(ServerParameter serverParameter, RetourePosition position);

        [OperationContract]
        LagerretoureBuchenAntwort SpeichereSerienretoure(ServerParameter serverParameter, IList<RetourePosition> positionen);

        [OperationContract]
        FehlerObjekt SpeichereFuerKundenanschreiben(ServerParameter parameter, RetourePosition element);

        [OperationContract]
        FehlerObjekt Speichere(ServerParameter parameter, RetourePosition element);

        [OperationContract]
        RetourenGutscheinErstellenAntwort ErstelleGutschein(ServerParameter parameter, int keyRvwp, decimal gutscheinwert);

        /// <summary>
        /// Blocking needs both the return key and the voucher key keyGuts.
        /// </summary>
        [OperationContract]
        FehlerObjekt SperreGutschein(ServerParameter parameter, int keyRvwp, int keyGuts);
    }
}
