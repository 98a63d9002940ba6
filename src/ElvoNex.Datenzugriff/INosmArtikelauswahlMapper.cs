/*
 * Extends IDatenMapper<NosmArtikel> with one selection query that combines Filterkriterium
 * entries, keyAgru and Ferg lists, the optionAbgabeMbmMbw flag and list definitions keyed by int.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface INosmArtikelauswahlMapper : IDatenMapper<NosmArtikel>
    {
        ObservableCollection<NosmArtikel> HoleArtikelAuswahl(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien, IList<int> listeKeyAgru,
            IList<Ferg> listeFerg, bool optionAbgabeMbmMbw, Dictionary<int, ListenDefinition> artikellistenDefinitionen);
    }
}
