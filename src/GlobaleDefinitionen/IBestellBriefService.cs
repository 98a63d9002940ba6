/*
 * WCF contract that adds one BestellBrief query by BestellParameter, without the branch key of the
 * article and assortment queries.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IBestellBriefService : IImplementation<BestellBrief>
    {
        [OperationContract]
        ObservableCollection<BestellBrief> HoleAlleFuerParameter(ServerParameter serverParameter, BestellParameter bestellParameter);
    }
}
