using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Storniert den Empfang von Transfers ueber das Transferkonto: die Ware ist wieder unterwegs.</summary>
    [ServiceContract]
    public interface ITransfereingangEmpfangStornoUebertransferService
    {
        /// <summary>
        /// Only for receipts booked through the transfer account; direct branch moves use
        /// ITransfereingangFilialverschiebungService.
        /// </summary>
        [OperationContract]
        FehlerObjekt Storniere(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);
    }
}
