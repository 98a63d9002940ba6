/*
 * Redeclares HoleAlle and HoleAlleFuerFilter from IImplementation<BestellMandant> with new, so
 * both become operations of this WCF contract.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IBestellMandantService : IImplementation<BestellMandant>
    {
        [OperationContract]
        new ObservableCollection<BestellMandant> HoleAlle(ServerParameter parameter);

        [OperationContract]
        new ObservableCollection<BestellMandant> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
