/*
 * Adds a read of order articles that takes the given BestellParameter and one keyFili and returns
 * an observable collection.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBestellArtikelMapper : IDatenMapper<BestellArtikel>
    {
        ObservableCollection<BestellArtikel> HoleAlleFuerParameter(ServerParameter serverParameter, BestellParameter bestellParameter, int keyFili);
    }
}
