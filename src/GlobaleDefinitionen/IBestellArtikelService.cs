/*
 * WCF contract that adds one BestellArtikel query driven by a BestellParameter object and a branch
 * key.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IBestellArtikelService : IImplementation<BestellArtikel>
    {
        [OperationContract]
        ObservableCollection<BestellArtikel> HoleAlleFuerParameter(ServerParameter serverParameter, BestellParameter bestellParameter, int keyFili);
    }
}
