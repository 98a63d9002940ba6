/*
 * Declares a WCF contract that unpacks a zip file, given by full path, into a target folder and
 * returns an Ergebnis.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IZipDateiEntpackenService
    {
        [OperationContract]
        Ergebnis EntpackeZipDatei(ServerParameter serverParameter, string dateinameZumEntpackenMitPfad, string entpackenPfad);
    }
}
