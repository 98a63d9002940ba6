/*
 * WCF query for InvWareneingang rows matching an article, an invoice head (keyivod, keyivok), a
 * supplier, a posref list string and the invoice date.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die freien Wareneingaenge fuer die Rechnungskontrolle.</summary>
    [ServiceContract]
    public interface IInvWareneingangService
    {
        [OperationContract]
        ObservableCollection<InvWareneingang> HoleWareneingaenge(ServerParameter serverParameter, int keyagru, int keyivod, short keyivok, int keyLief, string posrefliste, DateTime rechnungssdatum);
    }
}
