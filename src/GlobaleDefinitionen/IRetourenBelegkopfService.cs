/*
 * WCF contract reading a supplier's return document head by keyLief and a short anschriftart.
 */
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Der Kopf eines Retourenbelegs: Lieferant mit Anschrift.</summary>
    [ServiceContract]
    public interface IRetourenBelegkopfService : IImplementation<RetourenBelegkopf>
    {
        [OperationContract]
        RetourenBelegkopf HoleLieferantenNachAnschriftart(ServerParameter serverParameter, int keyLief, short anschriftart);
    }
}
