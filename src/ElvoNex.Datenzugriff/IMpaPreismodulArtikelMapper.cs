/*
 * Extends IDatenMapper<MpaPreismodulArtikel> with queries keyed by keyMpak and a Ferg list, each
 * returned as an ObservableCollection, plus a sum query per KalkulationsBerechnungsart.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IMpaPreismodulArtikelMapper : IDatenMapper<MpaPreismodulArtikel>
    {
        /// <summary>
        /// The first overload takes paging and image arguments; the second narrows by a single
        /// keyAgru instead.
        /// </summary>
        ObservableCollection<MpaPreismodulArtikel> HoleMpaPreismodulArtikelFuer(ServerParameter serverParameter, IList<Ferg> fergliste, string sortierung, int keyMpak, int zeilenUeberspringen, int zeilenAnzeigen, bool bildnameHinzufuegen);
        ObservableCollection<MpaPreismodulArtikel> HoleMpaPreismodulArtikelFuer(ServerParameter serverParameter, IList<Ferg> fergliste, string sortierung, int keyMpak, int keyAgru);
        ObservableCollection<MpaPreismodulArtikel> HolePreismodulArtikelSumme(ServerParameter serverParameter, int keyMpak, KalkulationsBerechnungsart kalkulationsBerechnungsart);
    }
}
