/*
 * Adds to the Auswahl mapper a filtered read that returns the matching selections as an observable
 * collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAuswahlMapper : IDatenMapper<Auswahl>
    {
        ObservableCollection<Auswahl> HoleAuswahlenFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien);
    }
}
