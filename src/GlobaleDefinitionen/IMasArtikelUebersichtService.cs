using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>ART-07: die Artikeluebersicht der MAS-Merkmalsbearbeitung als JSON.</summary>
    [ServiceContract]
    public interface IMasArtikelUebersichtService
    {
        [OperationContract]
        string HoleAlleAlsJsonFuerFilter(ServerParameter parameter, MasMerkmalsbearbeitungFilterParameter filterParameter);
    }
}
