/*
 * WCF contract for Kare that exposes the filtered read and save-or-update by filter criteria; both
 * are redeclared with new to carry [OperationContract].
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IKareService : IImplementation<Kare>
    {
        [OperationContract]
        new ObservableCollection<Kare> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);

        [OperationContract]
        new FehlerObjekt SpeichereOderAktualisiere(ServerParameter parameter, Kare element, IList<Filterkriterium> filterkriterien);
    }
}
