/*
 * Extends IDatenMapper<Wpag> with a filtered query for assigned quantities and two bulk updates
 * over a set of Wpag keys: one sets a keyVert, the other a receipt assignment with keyAkez.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IWpagMapper : IDatenMapper<Wpag>
    {
        ObservableCollection<Wpag> HoleZugeordneteMengeFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien);
        FehlerObjekt AktualisiereVerteilschluessel(ServerParameter serverParameter, IEnumerable<int> keyWpags, int keyVert);
        FehlerObjekt AktualisiereZuordnungen(ServerParameter serverParameter, int keyWkop, int keyWpar, IEnumerable<int> keyWpags, int keyAkez);
    }
}
