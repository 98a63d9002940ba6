/*
 * WCF contract with a single operation that returns the filtered article overview as one JSON
 * string.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Artikeluebersicht der MAS-Merkmalsbearbeitung als JSON.</summary>
    [ServiceContract]
    public interface IMasArtikelUebersichtService
    {
        [OperationContract]
        string HoleAlleAlsJsonFuerFilter(ServerParameter parameter, MasMerkmalsbearbeitungFilterParameter filterParameter);
    }
}
