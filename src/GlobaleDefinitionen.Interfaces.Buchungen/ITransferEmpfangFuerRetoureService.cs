using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Bucht empfangene Transfers als Retoure an die versendende Filiale.</summary>
    [ServiceContract]
    public interface ITransferEmpfangFuerRetoureService
    {
        /// <summary>
        /// Books the received positions as a return to the sending branch; failures come back in
        /// the FehlerObjekt.
        /// </summary>
        [OperationContract]
        FehlerObjekt Buche(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);
    }
}
