/*
 * WCF contract with one operation. It books a list of transfer positions (Lsbp) under the given
 * booking settings and answers with a FehlerObjekt.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Bucht den Eingang von Transfers in der Empfangsfiliale.</summary>
    [ServiceContract]
    public interface ITransfereingangService
    {
        [OperationContract]
        FehlerObjekt BucheTransfereingangFuer(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);
    }
}
