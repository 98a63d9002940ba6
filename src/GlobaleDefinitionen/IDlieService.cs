/*
 * WCF contract over Dlie that redeclares the inherited filtered read and save with new, so they
 * carry [OperationContract].
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IDlieService : IImplementation<Dlie>
    {
        [OperationContract]
        new ObservableCollection<Dlie> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt Speichere(ServerParameter parameter, Dlie element);
    }
}
