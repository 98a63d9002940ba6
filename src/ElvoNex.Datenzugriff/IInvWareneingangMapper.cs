/*
 * Adds a filtered read of goods receipts that are already assigned, beside the inherited
 * HoleAlleFuerFilter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IInvWareneingangMapper : IDatenMapper<InvWareneingang>
    {
        ObservableCollection<InvWareneingang> HoleZugeordneteFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien);
    }
}
