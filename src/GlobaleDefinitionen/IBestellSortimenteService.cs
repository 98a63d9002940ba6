/*
 * WCF contract that adds one BestellSortimente query taking the same BestellParameter and branch
 * key as IBestellArtikelService.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IBestellSortimenteService : IImplementation<BestellSortimente>
    {
        [OperationContract]
        ObservableCollection<BestellSortimente> HoleAlleFuerParameter(ServerParameter serverParameter, BestellParameter bestellParameter, int keyFili);
    }
}
