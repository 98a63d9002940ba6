/*
 * WCF contract for ANB positions that does not inherit IImplementation, so every operation a
 * caller needs is declared here with [OperationContract]. Most position lookups return
 * ObservableCollection<AnbPosition> for binding. Most writes return a FehlerObjekt, while some
 * return key lists or their own result types.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Globaledefinitionen.Artikelverwaltung;

namespace GlobaleDefinitionen
{
    /// <summary>Die ANB-Positionen (Auftragsbestaetigung/Wareneingang): Suche, Status, Verteilung, Rabatte und Konditionen, Saison und Buchung.</summary>
    [ServiceContract]
    public interface IAnbPositionService
    {
        /// <summary>
        /// Returns a list of ints, not a FehlerObjekt; status is one byte that goes with the whole
        /// list of order numbers.
        /// </summary>
        [OperationContract]
        List<int> AktualisiereBestellstatus(ServerParameter serverParameter, List<int> bestellNummern, byte status);

        [OperationContract]
        FehlerObjekt VerteilungAnwenden(ServerParameter serverParameter, Buchungen.BuchungVerteilung parameter);

        [OperationContract]
        FehlerObjekt AendereVerteilung(ServerParameter serverParameter, IList<BpagParameter> parameterListe, int keyVert);

        /// <summary>
        /// Takes a BpagParameter list and returns a BpagParameter list, so the caller gets
        /// parameters back instead of an error object.
        /// </summary>
        [OperationContract]
        IList<BpagParameter> AktualisiereGeprueft(ServerParameter serverParameter, IList<BpagParameter> parameterListe);

        [OperationContract]
        ObservableCollection<AnbPosition> HoleAlleFuerFilterSuchParameter(ServerParameter serverParameter, AnbAuftragsauswahlFilterParameter auftragsauswahlFilterParameter);

        /// <summary>
        /// This and the next two lookups take the same kind of selected-position list, one list per
        /// call.
        /// </summary>
        [OperationContract]
        ObservableCollection<AnbPosition> HoleAlleAnbPositionenFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen);

        [OperationContract]
        ObservableCollection<AnbPosition> HoleAlleAnbPositionenOhneAuftragFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen);

        [OperationContract]
        ObservableCollection<AnbPosition> HoleAlleAnbPositionenDesAdvFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> ausgewaehltePositionen);

        /// <summary>
        /// Takes four separate selections, each as its own list, in one call and returns a single
        /// AnbPositionsListen object.
        /// </summary>
        [OperationContract]
        ElvoNex.WinWa.Artikelverwaltung.AnbPositionsListen HoleAnbPositionsListenFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionenMitAuftrag, IList<AnbAusgewaehltePosition> positionenOhneAuftrag, IList<AnbAusgewaehltePosition> positionenFuerDesAdv, IList<AnbAusgewaehltePosition> positionenFuerNeuenArtikel);

        /// <summary>
        /// The only operation here without a separate ServerParameter; it receives just the
        /// AnbRabattSpeichernParameter object.
        /// </summary>
        [OperationContract]
        FehlerObjekt UebernehmeRabatte(AnbRabattSpeichernParameter anbRabattSpeichernParameter);

        /// <summary>
        /// Returns an IList&lt;int&gt; rather than a FehlerObjekt; laufendeNummerZurueckSetzen is
        /// also a parameter of Buche.
        /// </summary>
        [OperationContract]
        IList<int> UebernehmeSaison(ServerParameter serverParameter, Sais saison, IList<int> artikel, AenderungsInfo info, bool laufendeNummerZurueckSetzen);

        /// <summary>
        /// Takes the saison as an int, whereas UebernehmeSaison takes a Sais object and a list of
        /// article keys.
        /// </summary>
        [OperationContract]
        FehlerObjekt UebernehmeAuftragsSaison(ServerParameter serverParameter, int saison, IList<int> bkopBestnr);

        [OperationContract]
        FehlerObjekt Buche(ServerParameter serverParameter, AnbBuchungsParameter anbBuchungsParameter, bool laufendeNummerZurueckSetzen);

        [OperationContract]
        FehlerObjekt AktualisiereStatus(ServerParameter serverParameter, IList<AnbDesAdvKeys> desAdvKeys);

        /// <summary>
        /// Returns a plain List, while the manufacturer/supplier variant below returns an
        /// ObservableCollection.
        /// </summary>
        [OperationContract]
        List<Akek> HoleEinkaufskonditionenFuer(ServerParameter serverParameter, IList<int> akezListe);

        [OperationContract]
        ObservableCollection<Akek> HoleEinkaufskonditionenFuerHerstellerOderLieferant(ServerParameter serverParameter, AnbAkekSelectParameter selectParameter);

        [OperationContract]
        AnbErweiterteRabatteBuchungsergebnis UebernehmeEinkaufskonditionen(ServerParameter serverParameter, AnbErweiterteRabatteUebernehmenParameter rabattParameter);

        /// <summary>
        /// rechnungsDatum is nullable, so callers may pass no date.
        /// </summary>
        [OperationContract]
        FehlerObjekt UebernehmeLieferscheinRechnungsNummer(ServerParameter serverParameter, IList<int> wkopListe, string lieferscheinNummer, string rechnungsNummer, DateTime? rechnungsDatum);
    }
}
