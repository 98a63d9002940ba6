/*
 * Declares the WCF contract for scanner lookups of transfer delivery notes. Each lookup is limited
 * to one branch by keyFili.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Transferlieferscheine einer Filiale fuer den Scanner: nach Artikelbarcode, Lieferscheinbarcode oder Lagerplatz.</summary>
    [ServiceContract]
    public interface ITfLieferscheinService
    {
        /// <summary>
        /// Unlike the other two lookups, the article barcode search returns its own result type
        /// rather than a TfLieferschein.
        /// </summary>
        [OperationContract]
        HoleLieferscheinUeberArtikelResult HoleLieferscheinUeberArtikel(ServerParameter serverParameter, string barcode, int keyFili);

        [OperationContract]
        TfLieferschein HoleLieferscheinFuer(ServerParameter serverParameter, string lieferscheinbarcode, int keyFili);

        /// <summary>
        /// The result is a collection, so one storage-place barcode can yield several delivery
        /// notes or none.
        /// </summary>
        [OperationContract]
        ObservableCollection<TfLieferschein> HoleLieferscheineUeberLagerplatz(ServerParameter serverParameter, string lagerplatzBarcode, int keyFili);
    }
}
