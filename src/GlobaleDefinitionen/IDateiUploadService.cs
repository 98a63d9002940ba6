/*
 * WCF operations that check free drive space for a transfer path and upload image file bytes along
 * with a staleness flag.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IDateiUploadService
    {
        [OperationContract]
        Ergebnis PruefeLaufwerksFreiePlatz(ServerParameter serverParameter, string iposTransferpfad);

        [OperationContract]
        Ergebnis LadeBildDateiHoch(ServerParameter serverParameter, string dateinameMitPfad, byte[] dateiInhalt, bool dateiIstVeraltet);
    }
}
