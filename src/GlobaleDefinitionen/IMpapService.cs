/*
 * Changes positions of marketplace price actions over WCF. Positions are filled from filter
 * strings, then their prices, computed fields, sell-through rate and profitability are refreshed.
 * Marketplace prices are then set from filter criteria, from mppr, through a matrix or for one
 * article, or removed for a whole action or for chosen positions. Most operations answer with
 * FehlerObjekt; one returns Ergebnis<Mpap>, one a list and one a bool.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Positionen der Marktplatzpreis-Aktionen (mpap): fuellen, Preise und berechnete Felder aktualisieren, Marktplatzpreise setzen.</summary>
    [ServiceContract]
    public interface IMpapService : IImplementation<Mpap>
    {
        /// <summary>
        /// The keyAgru default of null is inserted by the compiler at the call site, so callers
        /// through a generated WCF proxy must pass it explicitly.
        /// </summary>
        [OperationContract]
        FehlerObjekt SpeicherePreismodulArtikel(ServerParameter serverParameter, Mpak aktion, string filter, string amplFilter, int? keyAgru = null);

        [OperationContract]
        FehlerObjekt AktualisierePositionspreise(ServerParameter serverParameter, int keyMpak, int? keyAgru = null);

        /// <summary>
        /// The three refresh operations share MpaPreismodulArtikelHolenParameter as their input.
        /// </summary>
        [OperationContract]
        FehlerObjekt AktualisiereBerechneteFelder(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter);

        [OperationContract]
        FehlerObjekt AktualisiereAbverkaufsquote(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter);

        [OperationContract]
        FehlerObjekt AktualisiereProfitability(ServerParameter serverParameter, MpaPreismodulArtikelHolenParameter parameter);

        [OperationContract]
        FehlerObjekt AktualisiereMarktplatzpreise(ServerParameter serverParameter, IList<Filterkriterium> filter, MarktplatzPreisBerechnung berechnung);

        [OperationContract]
        FehlerObjekt AktualisiereMarktplatzpreiseAusMppr(ServerParameter serverParameter, int keyMpak, int? keyAgru = null);

        /// <summary>
        /// Removal works either on every position of one action by key or on the positions passed
        /// in.
        /// </summary>
        [OperationContract]
        FehlerObjekt AktualisiereMarktplatzpreiseEntferneAlleAusEinerAktion(ServerParameter serverParameter, int keyMpak);

        [OperationContract]
        FehlerObjekt AktualisiereMarktplatzpreiseEntferneAusgewaehlteArtikel(ServerParameter serverParameter, IList<MpaPreismodulArtikel> positionen);

        [OperationContract]
        Ergebnis<Mpap> AktualisierePreiseFuerEinenArtikel(ServerParameter serverParameter, MpaPreismodulArtikel artikel);

        [OperationContract]
        FehlerObjekt AktualisiereMarktplatzpreiseUeberMatrix(ServerParameter serverParameter, MarktplatzPreiseAktion aktion);

        [OperationContract]
        FehlerObjekt AktualisiereMpapBeruecksichtigeZusaetzlicheFilterkriterien(ServerParameter serverParameter, Mpak aktion);

        [OperationContract]
        IList<Mpap> HoleEinePositionMitVkNeuUngleichVkMp(ServerParameter serverParameter, Mpak aktion);

        /// <summary>
        /// Returns a plain bool, so unlike most operations here it carries no FehlerObjekt details.
        /// </summary>
        [OperationContract]
        bool AktionPositionenExistanzCheck(ServerParameter serverParameter, Mpak aktion);
    }
}
