/*
 * WCF contract over Bpla rows: it exposes HoleAlle as a service operation and adds deletion by
 * Bestellnummer.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    [ServiceContract]
    public interface IBplaService : IImplementation<Bpla>
    {
        [OperationContract]
        new ObservableCollection<Bpla> HoleAlle(ServerParameter parameter);

        [OperationContract]
        FehlerObjekt LoescheFuer(ServerParameter parameter, int bestellNummer);
    }
}
