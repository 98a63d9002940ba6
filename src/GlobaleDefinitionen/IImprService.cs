/*
 * WCF operation that stores one import message with its Filiale, kasse, type, status, table
 * reference, text, date and an xml payload.
 */
using System;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IImprService
    {
        [OperationContract]
        FehlerObjekt SpeicherMeldung(ServerParameter serverParameter, int keyFili, byte kasse, byte type, string status, string keyTable, string tabelle, string text, int eximpNr, DateTime datum, byte bearbeitet, string xml);
    }
}
