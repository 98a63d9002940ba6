/*
 * Extends IDatenMapper<Mpap> with operations on the Mpap positions of one keyMpak; eleven of its
 * thirteen methods return a FehlerObjekt rather than data. Several take an optional keyAgru
 * (int?), so one call can cover a whole keyMpak or be narrowed to one keyAgru.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IMpapMapper : IDatenMapper<Mpap>
    {
        /// <summary>
        /// Takes two separate filter strings, filter and amplFilter, alongside the two bool
        /// switches and the optional keyAgru.
        /// </summary>
        FehlerObjekt SpeichereNeuePositionen(ServerParameter serverParameter, int keyMpak, bool ohneBestandLaden, bool aktiveArtikelInMapl, string filter, string amplFilter, int? keyAgru);
        FehlerObjekt AktualisierePositionspreise(ServerParameter serverParameter, int keyMpak, int? keyAgru);
        FehlerObjekt AktualisiereBerechneteFelder(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter);
        FehlerObjekt AktualisiereAbverkaufsquote(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter);
        FehlerObjekt AktualisiereProfitability(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter);
        /// <summary>
        /// Unlike the keyMpak-based updates, this one is driven by a Filterkriterium list and a
        /// MarktplatzPreisBerechnung.
        /// </summary>
        FehlerObjekt AktualisiereMarktplatzpreise(ServerParameter serverParameter, IList<Filterkriterium> filter, MarktplatzPreisBerechnung berechnung);
        FehlerObjekt AktualisiereMarktplatzpreiseAusMppr(ServerParameter serverParameter, int keyMpak, int? keyAgru);
        /// <summary>
        /// Two removal variants follow: this one covers every position of a keyMpak, the next one
        /// an explicit list of MpaPreismodulArtikel.
        /// </summary>
        FehlerObjekt AktualisiereMarktplatzpreiseEntferneAlleAusEinerAktion(ServerParameter serverParameter, int keyMpak);
        FehlerObjekt AktualisiereMarktplatzpreiseEntferneAusgewaehlteArtikel(ServerParameter serverParameter, IList<MpaPreismodulArtikel> positionen);
        FehlerObjekt AktualisierePreiseFuerEinenArtikel(ServerParameter serverParameter, MpaPreismodulArtikel artikel);
        FehlerObjekt AktualisiereMpapBeruecksichtigeZusaetzlicheFilterkriterien(ServerParameter serverParameter, Mpak aktion);
        /// <summary>
        /// Both reads below work on a whole Mpak rather than on a key.
        /// </summary>
        IList<Mpap> HoleEinePositionMitVkNeuUngleichVkMp(ServerParameter serverParameter, Mpak aktion);
        bool AktionPositionenExistanzCheck(ServerParameter serverParameter, Mpak aktion);
    }
}
