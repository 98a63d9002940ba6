/*
 * WCF contract that reads RetourenBeleg entries for a RetourenBelegparameter and passes them back
 * with that parameter to AktualisiereReports.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ElvoNex.GlobaleDefinitionen;

namespace GlobaleDefinitionen
{
    /// <summary>Retourenbelege an Lieferanten erstellen, speichern und als gedruckt kennzeichnen.</summary>
    [ServiceContract]
    public interface IRetourenBelegService
    {
        [OperationContract]
        IList<RetourenBeleg> HoleAlleFuerParameter(ServerParameter serverParameter, RetourenBelegparameter reportParameter);

        /// <summary>
        /// Declared void but not IsOneWay, so callers still wait for the reply.
        /// </summary>
        [OperationContract]
        void AktualisiereReports(ServerParameter serverParameter, RetourenBelegparameter reportParameter, IList<RetourenBeleg> reports);
    }
}
