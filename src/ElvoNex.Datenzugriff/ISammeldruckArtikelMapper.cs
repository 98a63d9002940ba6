/*
 * Extends IDatenMapper<SammeldruckArtikel> with a query returning the SammeldruckArtikel entries
 * that match an article filter list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface ISammeldruckArtikelMapper : IDatenMapper<SammeldruckArtikel>
    {
        ObservableCollection<SammeldruckArtikel> HoleAlleFuerArtikelFilter(ServerParameter serverParameter, IList<Filterkriterium> filter);
    }
}
