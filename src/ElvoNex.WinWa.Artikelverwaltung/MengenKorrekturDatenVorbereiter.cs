/*
 * Fills a caller-supplied goods-receipt booking parameter for a quantity correction from one
 * AnbPosition. The public entry point first stores the position, delivery note number and delivery
 * date in instance fields. It then calls Initialisiere and builds the receipt data from the stored
 * position with _ErstelleWareneingangsDaten. Article, order conditions, prices, print setting and
 * order keys are then copied onto the same parameter object, which is returned. The fields must be
 * set before the build step because that step reads _AnbPosition, so an instance serves one call
 * at a time.
 */
using System;
using System.Linq;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung;
using GlobaleDefinitionen;

namespace ElvoNex.WinWa.Artikelverwaltung
{
    /// <summary>
    /// Diese Klasse ist dafür zustaendig, die benötigten Daten aus eine Anbposition für die Buchung einer Mengenkorrektur auszulesen und diese
    /// in einen WareneingangsBuchungsParameter zu ueberschreiben. 
    /// 
    /// <example>
    /// AnbPositon -> _BuchungsParameter
    /// </example>
    /// </summary>
    public class MengenKorrekturDatenVorbereiter : WareneingangsDatenVorbereiter, IMengenKorrekturDatenVorbereiter
    {
        /// <summary>
        /// Set only by _UebernehmeParameter and read by _ErstelleWareneingangsDatenAusListe, so it
        /// links the entry call to the build step.
        /// </summary>
        private global::GlobaleDefinitionen.AnbPosition _AnbPosition;

        /// <summary>
        /// Diese Methode erstellt aus den vorhandenen Daten einen WareneingangsBuchungsParameter und befuellt folgende Daten aus der AnbPosition:
        /// <list type="bullet">
        ///   <item>
        ///     <description>Artikeldaten</description>
        ///   </item>
        ///   <item>
        ///     <description>Preisdaten aus den aus der AnbPosition generierten Bestellkonditionen</description>
        ///   </item>
        /// </list>
        /// 
        /// <example>
        /// _ErstelleWareneingangsDatenAusListe(anbPosition)
        /// ergibt
        /// _BuchungsParameter = {Wareneingangsdaten}
        /// </example>
        /// </summary>
        /// <param name="anbPosition">Die zu verwendende AnbPosition.</param>
        /// <param name="keyBeig">Die Bestelleigenschaft</param>
        /// <returns>Der auszufuellende WareneingangsBuchungsParameter</returns>
        public WareneingangBuchungsParameter ErstelleWareneingangsDatenAusListe(global::GlobaleDefinitionen.AnbPosition anbPosition,
                                                                                WareneingangBuchungsParameter wareneingangBuchungsParameter,
                                                                                Artikelpreise artikelpreise, DruckVorgabe druckVorgabe, string keyBeig)
        {
            // Delivery note number and date are read from the incoming parameter before it is
            // overwritten. A null position throws here, before any state changes.
            _UebernehmeParameter(anbPosition, wareneingangBuchungsParameter.LieferscheinNr, wareneingangBuchungsParameter.Liefertermin);
            Initialisiere();
            _ErzeugeWareneingangBuchungsParameter(anbPosition, wareneingangBuchungsParameter, artikelpreise, druckVorgabe, keyBeig);
            return wareneingangBuchungsParameter;
        }

        private void _ErzeugeWareneingangBuchungsParameter(global::GlobaleDefinitionen.AnbPosition anbPosition, WareneingangBuchungsParameter wareneingangBuchungsParameter, Artikelpreise artikelpreise, DruckVorgabe druckVorgabe, string keyBeig)
        {
            // If the built list is empty this is null, and the next line throws a
            // NullReferenceException.
            var wareneingangsdaten = _ErstelleWareneingangsDatenAusListe();
            wareneingangBuchungsParameter.Artikel = wareneingangsdaten.Artikel;
            // Prices are set after Artikel is replaced, so they land on the article from the built
            // data. Article and order conditions then share the same Artikelpreise instance.
            wareneingangBuchungsParameter.Artikel.Artikelpreise = artikelpreise;
            wareneingangBuchungsParameter.Bestellkonditionen = wareneingangsdaten.Bestellkonditionen;
            wareneingangBuchungsParameter.Bestellkonditionen.Artikelpreise = artikelpreise;
            wareneingangBuchungsParameter.DruckVorgabe = druckVorgabe;
            // With a position Beig of "A", an empty keyBeig gives "A" and a keyBeig of "B" gives
            // "B".
            wareneingangBuchungsParameter.Beig = _TrageBestelleigenschaftEin(anbPosition.Beig, keyBeig);
            wareneingangBuchungsParameter.LfdNr = (int)anbPosition.LfdNr;
            wareneingangBuchungsParameter.BestNr = anbPosition.BestellNr;
            wareneingangBuchungsParameter.BestKeyFili = anbPosition.KeyFili;
            // The delivery note number is taken from the built data, not kept from the caller's
            // value.
            wareneingangBuchungsParameter.LieferscheinNr = wareneingangsdaten.LieferscheinNr;
        }

        /// <summary>
        /// Input from the user wins, and a null or empty input falls back to the value from the
        /// order.
        /// </summary>
        private string _TrageBestelleigenschaftEin(string beigAusAuftrag, string beigAusEingabe)
        {
            if (string.IsNullOrEmpty(beigAusEingabe)) {
                return beigAusAuftrag;
            }
            return beigAusEingabe;
        }

        private Wareneingangsdaten _ErstelleWareneingangsDatenAusListe()
        {
            _ErstelleWareneingangsDaten(_AnbPosition);
            // Only the first entry is used and any further entries are ignored.
            return WareneingangsdatenListe.FirstOrDefault();
        }

        private void _UebernehmeParameter(global::GlobaleDefinitionen.AnbPosition anbPosition, string lieferscheinNr, DateTime eingangsdatum)
        {
            if (anbPosition == null) {
                throw new System.ArgumentNullException(nameof(anbPosition));
            }
            _AnbPosition = anbPosition;
            _LieferscheinNr = lieferscheinNr;
            _Liefertermin = eingangsdatum;
        }

        /// <summary>
        /// Left empty on purpose, so this preparer adds no booking quantities of its own.
        /// </summary>
        protected override void _ErstelleBuchnungsmengen(Wareneingangsdaten wareneingangsdaten, global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            return;
        }
    }
}
