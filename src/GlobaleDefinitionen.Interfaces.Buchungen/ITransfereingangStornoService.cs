using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen.Interfaces.Buchungen
{
    /// <summary>Storniert den offenen Versand von Transfers: die Ware geht in den Bestand der versendenden Filiale zurueck.</summary>
    [ServiceContract]
    public interface ITransfereingangStornoService
    {
        /// <summary>
        /// The cancelled dispatch goes back into the stock of the sending branch.
        /// </summary>
        [OperationContract]
        FehlerObjekt StorniereVersandAlsBestand(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);

        /// <summary>
        /// Same cancellation as StorniereVersandAlsBestand, but booked as a return instead of as
        /// stock.
        /// </summary>
        [OperationContract]
        FehlerObjekt StorniereVersandAlsRetoure(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);

        [OperationContract]
        FehlerObjekt StorniereOffnenVersand(ServerParameter serverParameter, IList<Lsbp> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen);
    }
}
