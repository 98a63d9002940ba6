/*
 * WCF queries that return lists of EpEtikettendaten, each narrowed by a different key.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Etikettendaten der zugeordneten Preisetiketten je Filiale, Artikel oder Barcode und Filiale.</summary>
    [ServiceContract]
    public interface IEpEtikettendatenService
    {
        [OperationContract]
        IList<EpEtikettendaten> HoleEtikettendatenFuer(ServerParameter serverParameter, int keyFili);

        /// <summary>
        /// Takes no keyFili, so the results are not narrowed to a Filiale.
        /// </summary>
        [OperationContract]
        IList<EpEtikettendaten> HoleEtikettendatenFuerArtikel(ServerParameter serverParameter, int keyAgru);

        /// <summary>
        /// Combines the filters: one barcode within one Filiale.
        /// </summary>
        [OperationContract]
        IList<EpEtikettendaten> HoleEtikettendatenFuerEanUndFiliale(ServerParameter serverParameter, string ean, int keyFili);
    }
}
