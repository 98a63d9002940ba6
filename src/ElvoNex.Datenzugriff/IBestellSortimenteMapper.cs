/*
 * Adds a read of order assortments for BestellParameter and one keyFili, with the same parameters
 * as the order article mapper.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBestellSortimenteMapper : IDatenMapper<BestellSortimente>
    {
        ObservableCollection<BestellSortimente> HoleAlleFuerParameter(ServerParameter serverParameter, BestellParameter bestellParameter, int keyFili);
    }
}
