/*
 * Maps SammeldruckArtikel like the article variant, but its single query takes an order filter
 * list instead.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ISammeldruckAuftragMapper : IDatenMapper<SammeldruckArtikel>
    {
        ObservableCollection<SammeldruckArtikel> HoleAlleFuerAuftragsfilter(ServerParameter serverParameter, IList<Filterkriterium> filter);
    }
}
