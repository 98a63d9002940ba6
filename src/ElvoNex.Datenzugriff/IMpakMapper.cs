/*
 * Extends IDatenMapper<Mpak> with queries for expired and unexpired Mpak entries, a head lookup by
 * keyMpak and the next running number.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IMpakMapper : IDatenMapper<Mpak>
    {
        /// <summary>
        /// A settable error holder kept next to the query methods.
        /// </summary>
        FehlerObjekt AktuelleFehlermeldungen { get; set; }
        ObservableCollection<Mpak> HoleAlleNichtAbgelaufendenAktionen(ServerParameter serverParameter);
        ObservableCollection<Mpak> HoleAlleAbgelaufendenAktionen(ServerParameter serverParameter);
        Mpak HoleKopfFuer(ServerParameter serverParameter, int keyMpak);
        int ErmittleNaechsteLaufendeNummer(ServerParameter serverParameter);
    }
}
