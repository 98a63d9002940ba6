/*
 * Extends IDatenMapper<Pmak> with head-data queries (all, expired, unexpired, by keyPmak), the
 * next running number and a settable FehlerObjekt.
 */
using System.Collections.ObjectModel;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IPmakMapper : IDatenMapper<Pmak>
    {
        FehlerObjekt AktuelleFehlermeldungen { get; set; }
        ObservableCollection<Pmak> HoleAlleKopfdaten(ServerParameter serverParameter);
        ObservableCollection<Pmak> HoleAlleNichtAbgelaufendenKopfdaten(ServerParameter serverParameter);
        ObservableCollection<Pmak> HoleAlleAbgelaufendenKopfdaten(ServerParameter serverParameter);
        /// <summary>
        /// Returns a collection even for a single keyPmak, whereas the Mpak counterpart returns one
        /// Mpak.
        /// </summary>
        ObservableCollection<Pmak> HoleKopfFuer(ServerParameter serverParameter, int keyPmak);
        int ErmittleNaechsteLaufendeNummer(ServerParameter serverParameter);
    }
}
