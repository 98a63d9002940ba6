using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Storniert den Empfang direkter Filialverschiebungen (ohne Transferkonto): die Ware geht an die versendende Filiale zurueck.</summary>
    [ServiceContract]
    public interface ITransfereingangFilialverschiebungService
    {
        /// <summary>
        /// Only for direct branch moves without a transfer account; receipts through the transfer
        /// account use the Uebertransfer storno.
        /// </summary>
        [OperationContract]
        FehlerObjekt Storniere(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);
    }
}
