/*
 * Searches list articles by filter and loads pictures and properties for a list of keyAgru values.
 * It stands apart from IDatenMapper.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IListenArtikelMapper
    {
        IList<ListenArtikel> SucheArtikelFuer(ServerParameter serverParameter, IList<Filterkriterium> filter);
        IList<ListenArtikel> LadeBilderFuer(ServerParameter serverParameter, List<int> keyAgruListe);
        IList<ListenArtikel> LadeEingenschaftenFuer(ServerParameter serverParameter, List<int> keyAgruListe);
    }
}
