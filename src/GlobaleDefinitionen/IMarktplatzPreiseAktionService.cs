/*
 * Exposes the marketplace price action workflow over WCF without deriving from IImplementation, so
 * only the operations listed here exist on it. Heads travel as Mpak, the fuller action as
 * MarktplatzPreiseAktion, and single positions as MpaPreismodulArtikel or Mpap. Results come back
 * as FehlerObjekt, Ergebnis<T> or one of the MpaPreismodulArtikel result types.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;

namespace GlobaleDefinitionen
{
    /// <summary>Die Marktplatzpreis-Aktionen: Koepfe, Positionen fuellen und listen, Preise berechnen, uebernehmen und als CSV ausgeben.</summary>
    [ServiceContract]
    public interface IMarktplatzPreiseAktionService
    {
        /// <summary>
        /// Current and expired actions are two separate calls, so a complete list needs both.
        /// </summary>
        [OperationContract]
        ObservableCollection<Mpak> HoleAlleNichtAbgelaufeneAktionen(ServerParameter serverParameter);

        [OperationContract]
        ObservableCollection<Mpak> HoleAlleAbgelaufeneAktionen(ServerParameter serverParameter);

        [OperationContract]
        Mpak HoleKopfFuer(ServerParameter serverParameter, int keyMpak);

        [OperationContract]
        FehlerObjekt SpeichereKopf(ServerParameter serverParameter, Mpak kopf);

        [OperationContract]
        FehlerObjekt LoescheKopf(ServerParameter serverParameter, Mpak kopf);

        [OperationContract]
        FehlerObjekt SpeichereAktion(ServerParameter serverParameter, MarktplatzPreiseAktion aktion);

        /// <summary>
        /// The update default of false is inserted by the C# compiler at the call site, so callers
        /// not compiled against this interface must pass it themselves.
        /// </summary>
        [OperationContract]
        MpaPreismodulArtikelSummeErgebnis HolePreismodulArtikelSumme(ServerParameter serverParameter, Mpak aktion, bool update = false);

        /// <summary>
        /// fergliste and sortierung narrow and order the positions, and the same pair recurs on the
        /// export, check and single-article variants.
        /// </summary>
        [OperationContract]
        MpaPreismodulArtikelErgebnis HolePreismodulArtikel(ServerParameter serverParameter, Mpak aktion, int seitenzahl, IList<Ferg> fergliste, string sortierung, bool update = false);

        /// <summary>
        /// Unlike HolePreismodulArtikel it takes no seitenzahl and no update flag, and it returns
        /// the CSV text inside Ergebnis&lt;string&gt;.
        /// </summary>
        [OperationContract]
        Ergebnis<string> HoleAllePreismodulArtikelAlsCsvFuerExport(ServerParameter serverParameter, Mpak aktion, IList<Ferg> fergliste, string sortierung);

        [OperationContract]
        MpaPreismodulArtikelErgebnis HolePreismodulArtikelFuerArtikelpruefung(ServerParameter serverParameter, Mpak aktion, int seitenzahl, IList<Ferg> fergliste, string sortierung);

        /// <summary>
        /// Same inputs as the export plus keyAgru, which picks the one article whose positions are
        /// returned.
        /// </summary>
        [OperationContract]
        MpaPreismodulArtikelErgebnis HolePreismodulFurEinzelnenArtikel(ServerParameter serverParameter, Mpak aktion, IList<Ferg> fergliste, string sortierung, int keyAgru);

        [OperationContract]
        FehlerObjekt SpeichereNeuePreisModulFuerEinzelnenArtikel(ServerParameter serverParameter, Mpak aktion, int keyAgru);

        [OperationContract]
        ObservableCollection<PreisAenderungsMatrix> HoleReduzierungsMatrixListe(ServerParameter serverParameter, ReduzierungsMatrixTyp typ);

        /// <summary>
        /// Takes and returns a MarktplatzPreiseAktion; BerechneMarkplatzPreiseFuerSummenansicht
        /// takes the same input but returns sum results instead.
        /// </summary>
        [OperationContract]
        Ergebnis<MarktplatzPreiseAktion> BerechneMarkplatzPreise(ServerParameter serverParameter, MarktplatzPreiseAktion aktion);

        [OperationContract]
        Ergebnis<Mpap> AktualisierePreiseFuerEinenArtikel(ServerParameter serverParameter, MpaPreismodulArtikel artikel);

        /// <summary>
        /// Takes only the Mpak head, whereas SpeichereAktion needs the full MarktplatzPreiseAktion.
        /// </summary>
        [OperationContract]
        FehlerObjekt SpeichereMarktplatzpreise(ServerParameter serverParameter, Mpak aktion);

        [OperationContract]
        MpaPreismodulArtikelSummeErgebnis BerechneMarkplatzPreiseFuerSummenansicht(ServerParameter serverParameter, MarktplatzPreiseAktion aktion);
    }
}
