/*
 * Turns prepared goods-receipt parameters into one BuchungWareneingang booking. ErstelleBuchungAus
 * copies the header values: receipt date, invoice and delivery note data, print flags, dispo and
 * season options, and property code. Then _ErstelleBuchungsPositionen adds one position per entry
 * in parameter.Mengen. Each position takes its purchase and sales prices from the order
 * conditions, looked up by branch key and size reference.
 */
using System.Collections.Generic;
using GlobaleDefinitionen.Buchungen;
using GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
    public class WareneingangBuchungErsteller : IWareneingangBuchungErsteller
    {

        public BuchungWareneingang ErstelleBuchungAus(ServerParameter serverParameter, WareneingangBuchungsParameter parameter, bool optionVkSollAlsVkSollCharge)
        {
            // A missing invoice number becomes an empty string, and the receipt date drops the
            // time of day, e.g. a Liefertermin at 14:30 yields midnight of the same day.
            var buchung = new BuchungWareneingang {
                EingangsDatum = parameter.Liefertermin.Date,
                Parameter = serverParameter,
                LieferscheinNr = parameter.LieferscheinNr,
                RechnungsNr = parameter.RechnungsNr ?? string.Empty,
                Rechnungsdatum = parameter.Rechnungsdatum,
                KeyAaus = parameter.Artikel.Ausfuehrung.aaus_key_aaus,
                KeyAgru = parameter.Artikel.Grunddaten.agru_key_agru,
                Positionen = new List<BuchungWareneingangPosition>(),
                DruckeEtikett = parameter.DruckVorgabe.Etikett,
                DruckeKarteiKarte = parameter.DruckVorgabe.Karteikarte,
                DruckeLieferschein = parameter.DruckVorgabe.Lieferschein,
                DisposNichtReduzieren = parameter.DisposNichtReduzieren,
                SaisonFortSchreiben = parameter.AufAktuelleSaisonAendern,
                UvpAktivieren = parameter.UvpAktivieren,
                RestDisposStornieren = parameter.RestDisposStornieren,
                Beig = parameter.Beig,
                Valuta = parameter.Valuta,
                DisposSindAbgeglichen = parameter.DisposSindAbgeglichen,
                MitKundenbestellung = parameter.MitKundenbestellung
            };
            // Positions are appended to the Positionen list created in the initializer above, so
            // this must run after the header is built.
            _ErstelleBuchungsPositionen(parameter, buchung, optionVkSollAlsVkSollCharge);
            return buchung;
        }

        private void _ErstelleBuchungsPositionen(WareneingangBuchungsParameter parameter, BuchungWareneingang buchung, bool optionVkSollAlsVkSollCharge)
        {
            foreach (var menge in parameter.Mengen) {
                // The price is looked up per quantity by branch and size reference; preis.Ek and
                // preis.Vk are read without a null check, so a price entry is expected for every
                // quantity.
                var preis = parameter.Bestellkonditionen.Artikelpreise.ErmittleArtikelpreisFuer(menge.FiliKey, menge.PosRef);
                // Null net and gross purchase prices book as 0. VkSoll depends on the option: when
                // set, the target price arvk_vk_soll is used (null gives 0); otherwise
                // arvk_vk_auswert. Ordering branch, dispo and distribution keys are taken
                // unchanged from the quantity.
                buchung.Positionen.Add(new BuchungWareneingangPosition {
                    KeyFili = menge.FiliKey,
                    PosRef = menge.PosRef,
                    Menge = menge.Menge,
                    EkNetto = preis.Ek.arek_netto != null ? (decimal)preis.Ek.arek_netto : 0,
                    VkAkt = preis.Vk.arvk_vk_akt,
                    EkBrutto = preis.Ek.arek_brutto != null ? (decimal)preis.Ek.arek_brutto : 0,
                    EkKosten = preis.Ek.arek_kosten,
                    VkSoll = optionVkSollAlsVkSollCharge ? preis.Vk.arvk_vk_soll != null ? (decimal)preis.Vk.arvk_vk_soll : 0 : preis.Vk.arvk_vk_auswert,
                    LfdNr = parameter.LfdNr,
                    BestNr = parameter.BestNr,
                    KeyFiliBst = menge.BestKeyFili,
                    KeyDadk = menge.KeyDadk,
                    KeyDadp = menge.KeyDadp,
                    KeyWpag = menge.KeyWpag,
                    KeyVert = menge.KeyVert,
                    KeyAkez = menge.KeyAkez
                });
            }
        }
    }
}
