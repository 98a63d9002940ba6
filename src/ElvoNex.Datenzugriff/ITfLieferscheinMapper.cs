/*
 * Extends IDatenMapper<TfLieferschein> with three lookups within one branch keyFili: by article
 * barcode, by delivery-note barcode (returning a single result) or by storage-place barcode.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ITfLieferscheinMapper : IDatenMapper<TfLieferschein>
    {
        ObservableCollection<TfLieferschein> HoleLieferscheinUeberArtikel(ServerParameter serverParameter, string barcode, int keyFili);
        TfLieferschein HoleLieferscheinFuer(ServerParameter serverParameter, string lieferscheinbarcode, int keyFili);
        ObservableCollection<TfLieferschein> HoleLieferscheineUeberLagerplatz(ServerParameter serverParameter, string lagerplatzBarcode, int keyFili);
    }
}
