/*
 * Adds reads and status writes for ANB positions to the generic mapper. Reads come in two forms: a
 * filter object from the order selection, or a list of positions that were already selected. Each
 * kind of position has its own list-based read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoNex.Globaledefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Liest die ANB-Positionen (mit Auftrag: bpag, ohne Auftrag: wpag, Lieferavis: dadp) und schreibt ihren Status.</summary>
    public interface IAnbPositionMapper : IDatenMapper<AnbPosition>
    {
        /// <summary>
        /// Gives one status byte to every order number in bestellNummern and reports problems as a
        /// FehlerObjekt.
        /// </summary>
        FehlerObjekt AktualisiereBestellstatus(ServerParameter serverParameter, List<int> bestellNummern, byte status);
        /// <summary>
        /// Returns an IList of BpagParameter rather than a FehlerObjekt, unlike the other writers
        /// declared here.
        /// </summary>
        IList<BpagParameter> AktualisiereGeprueft(ServerParameter serverParameter, IList<BpagParameter> parameterListe);
        ObservableCollection<AnbPosition> HoleAlleAnbPositionenFuer(ServerParameter serverParameter, AnbAuftragsauswahlFilterParameter filterParameter);
        /// <summary>
        /// Unlike the filter overload above, this one starts from positions that were already
        /// chosen.
        /// </summary>
        ObservableCollection<AnbPosition> HoleAlleAnbPositionenFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen);
        ObservableCollection<AnbPosition> HoleAlleAnbPositionenOhneAuftragFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen);
        ObservableCollection<AnbPosition> HoleAlleAnbPositionenDesAdvFuer(ServerParameter serverParameter, IList<AnbAusgewaehltePosition> positionen);
        /// <summary>
        /// Selects the rows to update through filter criteria rather than through keys.
        /// </summary>
        FehlerObjekt AktualisiereStatus(ServerParameter serverParameter, List<Filterkriterium> filter);
        /// <summary>
        /// Writes the delivery note and invoice data onto the keyWkops rows. rechnungsDatum is
        /// nullable, so a caller can pass the numbers without a date.
        /// </summary>
        FehlerObjekt AktualisiereWkopDaten(ServerParameter serverParameter, List<int> keyWkops, string lieferscheinNummer, string rechnungsNummer, DateTime? rechnungsDatum);
    }
}
