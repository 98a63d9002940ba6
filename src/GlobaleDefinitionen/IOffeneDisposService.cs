/*
 * WCF contract with two queries that both return OffeneDispos collections, keyed either by article
 * (keyAgru, keyAaus) or by a supplier key.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Offene Dispos: offene Auftragspositionen eines Artikels bzw. eines Lieferanten.</summary>
    [ServiceContract]
    public interface IOffeneDisposService
    {
        [OperationContract]
        ObservableCollection<OffeneDispos> HoleOffeneDispos(ServerParameter serverParameter, int keyAgru, byte keyAaus);

        [OperationContract]
        ObservableCollection<OffeneDispos> HoleOffeneDisposVonLieferant(ServerParameter serverParameter, int keylief);
    }
}
