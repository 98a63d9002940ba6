/*
 * Converts AnbPosition entries into Wareneingangsdaten for goods-receipt bookings. Wandle
 * validates and stores the positions and settings, then creates one new Wareneingangsdaten per
 * position and appends it to WareneingangsdatenListe. For each entry it builds booking quantities
 * from sizes with an open quantity, optional negative rest-dispo quantities, and order conditions
 * with price positions per size. Entries left without any booking quantity are removed at the end.
 * The list is only created when null, so repeated calls append until Initialisiere resets it;
 * input positions are changed in place (PositionsId, and VkSoll of sizes).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
    /// <summary>
    /// Wandelt die erhaltenen Anbpositionen in Wareneingangsdaten um.
    /// </summary>
    public class WareneingangsDatenVorbereiter : IWareneingangsDatenVorbereiter
    {
        protected IList<global::GlobaleDefinitionen.AnbPosition> _Anbpositionen;

        /// <summary>
        /// Replaced on every Wandle call; the constructor sets a default so it is not null before
        /// then.
        /// </summary>
        protected WareneingangsBuchnungsEinstellungen _BuchungsEinstellungen;

        protected string _LieferscheinNr;

        protected DateTime _Liefertermin;

        /// <summary>
        /// Set on each Wandle call; decides whether booking quantities carry a distribution key.
        /// </summary>
        private bool _ErstverteilungAktiv;

        public IList<Wareneingangsdaten> WareneingangsdatenListe {
            get;
            set;
        }

        /// <summary>
        /// Wandelt die Anbpositionen in die Wareneingangsdaten um.
        /// </summary>
        /// <param name="anbpositionen"></param>
        /// <param name="wareneingangsBuchnungsEinstellungen"></param>
        public void Wandle(IList<global::GlobaleDefinitionen.AnbPosition> anbpositionen, WareneingangsBuchnungsEinstellungen wareneingangsBuchnungsEinstellungen, bool erstverteilungAktiv)
        {
            _PruefeParameter(anbpositionen, wareneingangsBuchnungsEinstellungen);
            _ErstverteilungAktiv = erstverteilungAktiv;
            // Results accumulate across calls: an existing list is kept and extended rather than
            // replaced.
            if ((WareneingangsdatenListe == null)) {
                Initialisiere();
            }

            if (!_Anbpositionen.Any()) {
                return;
            }

            foreach (global::GlobaleDefinitionen.AnbPosition anbPosition in _Anbpositionen) {
                _ErstelleWareneingangsDaten(anbPosition);
            }

            // Runs after all positions, dropping entries whose sizes had no open quantity or whose
            // booking branch resolved to 0.
            _EntferneDatenOhneBuchungsmengen();
        }

        public WareneingangsDatenVorbereiter()
        {
            // Keeps _BuchungsEinstellungen non-null before the first Wandle call.
            _BuchungsEinstellungen = new WareneingangsBuchnungsEinstellungen();
        }

        /// <summary>
        /// Leert die Wareneingangsdaten.
        /// </summary>
        public void Initialisiere()
        {
            WareneingangsdatenListe = new List<Wareneingangsdaten>();
        }

        /// <summary>
        /// Entfernt die Daten, bei denen keine Buchungsmenge ermittelt wurde.
        /// </summary>
        private void _EntferneDatenOhneBuchungsmengen()
        {
            // Copied to a list first, because removing from WareneingangsdatenListe while
            // enumerating a query over it would fail.
            var dasWasZuEntfernenIst = WareneingangsdatenListe.Where(x => x.Buchungsmengen.Count == 0).ToList();
            foreach (Wareneingangsdaten wareneingang in dasWasZuEntfernenIst) {
                WareneingangsdatenListe.Remove(wareneingang);
            }
        }

        protected void _ErstelleWareneingangsDaten(global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            // The entry is added to the list first, then gets its quantities, then its order
            // conditions.
            Wareneingangsdaten wareneingangsdaten = _HoleWareneingangsdaten(anbPosition);
            _ErstelleBuchnungsmengen(wareneingangsdaten, anbPosition);
            _ErstelleBestellkonditionen(wareneingangsdaten, anbPosition);
        }

        protected virtual void _ErstelleBuchnungsmengen(Wareneingangsdaten wareneingangsdaten, global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            // Both lists are created when missing so the adds below cannot hit null.
            if ((wareneingangsdaten.Buchungsmengen == null)) {
                wareneingangsdaten.Buchungsmengen = new List<Buchungsmenge>();
            }

            if ((wareneingangsdaten.RestDispoMengen == null)) {
                wareneingangsdaten.RestDispoMengen = new List<Buchungsmenge>();
            }

            // Only sizes with a positive DesAdvMenge or a positive Menge minus WeMenge are booked.
            foreach (AnbPositionGroesse anbGroesse in anbPosition.Groessen.Where(_OffeneMengeGroesserNull)) {
                var buchungsmengen = _ErstelleBuchungsmengenPosition(anbPosition, anbGroesse);
                // A branch key of 0 means none of the selected branch, the position's branch or
                // the unallocated branch is set; such sizes are skipped together with their
                // rest-dispo entry.
                if (buchungsmengen.FiliKey != 0) {
                    wareneingangsdaten.Buchungsmengen.Add(buchungsmengen);

                    if (_BuchungsEinstellungen.RestDisposStornieren) {
                        // The rest-dispo entry uses the position's own branch, not the resolved
                        // booking branch.
                        var restDispoMenge = _ErstelleRestDispoPosition(anbPosition.KeyFili, anbGroesse);
                        wareneingangsdaten.RestDispoMengen.Add(restDispoMenge);
                    }
                }
            }
        }

        private Buchungsmenge _ErstelleRestDispoPosition(int keyFili, AnbPositionGroesse anbGroesse)
        {
            // Example: Menge 10 and DesAdvMenge 7 give a difference of 3, booked as -3 with
            // VorgangId Dispoabgang.
            var differenz = anbGroesse.Menge - anbGroesse.DesAdvMenge;
            if (differenz > 0) {
                return new Buchungsmenge{
                    FiliKey = keyFili,
                    PosRef = anbGroesse.PosRef,
                    Menge = (differenz * (-1)),
                    VorgangId = VorgangAuswahl.Dispoabgang
                };
            }

            // With no positive difference a default Buchungsmenge is returned, and the caller
            // still adds it to RestDispoMengen.
            return new Buchungsmenge();
        }

        private bool _OffeneMengeGroesserNull(AnbPositionGroesse groesse)
        {
            return (groesse.DesAdvMenge > 0) || ((groesse.Menge - groesse.WeMenge) > 0);
        }

        private Buchungsmenge _ErstelleBuchungsmengenPosition(global::GlobaleDefinitionen.AnbPosition anbPosition, AnbPositionGroesse pos)
        {
            // A positive DesAdvMenge takes priority over the remainder: Menge 10 and WeMenge 4
            // give 6 when DesAdvMenge is 0, but 7 when DesAdvMenge is 7. BestKeyFili keeps the
            // position's branch while FiliKey is the resolved booking branch.
            var buchungsmenge = new Buchungsmenge{
                BestKeyFili = anbPosition.KeyFili,
                FiliKey = _ErmittelBuchungsFiliale(anbPosition.KeyFili),
                PosRef = pos.PosRef,
                Menge = (pos.DesAdvMenge > 0 ? pos.DesAdvMenge : pos.Menge - pos.WeMenge),
                VorgangId = VorgangAuswahl.Wareneingang,
                KeyDadk = pos.KeyDadk,
                KeyDadp = pos.KeyDadp,
                KeyVert = _ErmittleVerteilungAus(_BuchungsEinstellungen, pos),
                KeyAkez = pos.KeyAkez
            };
            return buchungsmenge;
        }

        private int? _ErmittleVerteilungAus(WareneingangsBuchnungsEinstellungen buchungsEinstellungen, AnbPositionGroesse pos)
        {
            // Without first distribution no distribution key is booked; otherwise a positive key
            // from the settings overrides the size's own key.
            if (!_ErstverteilungAktiv) {
                return null;
            }

            if (buchungsEinstellungen.KeyVert <= 0) {
                return pos.KeyVert;
            }

            return buchungsEinstellungen.KeyVert;
        }

        private void _ErstelleBestellkonditionen(Wareneingangsdaten wareneingangsdaten, global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            // Conditions are built only when missing; later price positions are added to the same
            // Artikelpreise collection.
            if ((wareneingangsdaten.Bestellkonditionen == null) || (wareneingangsdaten.Bestellkonditionen.Artikelpreise == null)) {
                wareneingangsdaten.Bestellkonditionen = _ErstelleBestellKondition(anbPosition);
            }

            _ErzeugePreise(wareneingangsdaten, anbPosition);
        }

        protected virtual void _ErzeugePreise(Wareneingangsdaten wareneingangsdaten, global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            foreach (AnbPositionGroesse pos in anbPosition.Groessen) {
                // Prices are created for every size, including those without an open quantity,
                // unless one with the same branch and size reference already exists.
                if (!wareneingangsdaten.Bestellkonditionen.Artikelpreise.Preise.Any(x => x.Vk.arvk_key_fili == anbPosition.KeyFili && x.Vk.arvk_pos_ref == pos.PosRef)) {
                    wareneingangsdaten.Bestellkonditionen.Artikelpreise.Preise.Add(_ErstellePreisPosition(anbPosition, pos));
                }
            }
        }

        private Bestellkonditionen _ErstelleBestellKondition(global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            var bestellkonditionen = new Bestellkonditionen{
                KeyAgru = anbPosition.KeyAgru,
                KeyAaus = anbPosition.KeyAaus,
                KeyLief = anbPosition.KeyLief,
                Lieferant = null,
                Sortimente = new List<ArtikelSortiment>(),
                Artikelpreise = new Artikelpreise{
                    Preise = new System.Collections.ObjectModel.ObservableCollection<PreisPosition>()
                }
            };

            return bestellkonditionen;
        }

        /// <summary>
        /// Erstellt eine Preispositon.
        /// </summary>
        /// <param name="anbPosition"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private PreisPosition _ErstellePreisPosition(global::GlobaleDefinitionen.AnbPosition anbPosition, AnbPositionGroesse pos)
        {
            var keyAgru = anbPosition.KeyAgru;
            var keyAaus = anbPosition.KeyAaus;
            // Sales prices are stored under the resolved booking branch; purchase prices carry no
            // branch key.
            var keyFili = _ErmittelBuchungsFiliale(anbPosition.KeyFili);

            var preisPosition = new PreisPosition{
                Ek = _ErstelleEk(keyAgru, keyAaus, pos),
                Vk = _ErstelleVk(keyAgru, keyAaus, keyFili, pos)
            };
            return preisPosition;
        }

        private Arvk _ErstelleVk(int keyAgru, byte keyAaus, int keyFili, AnbPositionGroesse pos) {
            // A zero target price on the input size is filled from VkWert, so the caller's size
            // object changes too.
            if (pos.VkSoll == 0 && pos.VkWert != 0) {
                pos.VkSoll = pos.VkWert;
            }
            return new Arvk{
                arvk_key_agru = keyAgru,
                arvk_key_aaus = keyAaus,
                arvk_key_fili = keyFili,
                arvk_pos_ref = pos.PosRef,
                arvk_vk_akt = pos.VkAkt,
                arvk_vk_soll = pos.VkSoll,
                arvk_vk_auswert = pos.VkAkt
            };
        }

        private Arek _ErstelleEk(int keyAgru, byte keyAaus, AnbPositionGroesse pos)
        {
            return new Arek{
                arek_key_agru = keyAgru,
                arek_key_aaus = keyAaus,
                arek_pos_ref = pos.PosRef,
                arek_netto = pos.EkNetto,
                arek_brutto = pos.EkBrutto,
                arek_kosten = pos.EkKosten
            };
        }

        /// <summary>
        /// Erstellt ein neues Wareneingangsdaten-Objekt.
        /// </summary>
        /// <param name="anbPosition"></param>
        private Wareneingangsdaten _HoleWareneingangsdaten(global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            Wareneingangsdaten wareneingangsdaten = _ErstelleAus(anbPosition);
            WareneingangsdatenListe.Add(wareneingangsdaten);
            return wareneingangsdaten;
        }

        private Wareneingangsdaten _ErstelleAus(global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            // The new GUID is written back to the input position so it and the created entry share
            // the same PositionsId; each call replaces any earlier id.
            anbPosition.PositionsId = Guid.NewGuid().ToString();
            var wareneingang = new Wareneingangsdaten{
                Artikel = new Artikeldaten{
                    Grunddaten = new Agru{
                        agru_key_agru = anbPosition.KeyAgru,
                        agru_key_lief = anbPosition.KeyLief
                    },
                    Ausfuehrung = new Aaus{
                        aaus_key_agru = anbPosition.KeyAgru,
                        aaus_key_aaus = anbPosition.KeyAaus
                    },
                    ArtikelMindestBestellMenge = new Ambm()
                },
                BestellNr = anbPosition.BestellNr,
                LfdNr = anbPosition.LfdNr,
                LieferscheinNr = _ErmittleLieferscheinNr(anbPosition),
                Liefertermin = _BuchungsEinstellungen.Eingangsdatum,
                Beig = _ErmittleBestellEigenschaft(anbPosition),
                PositionsId = anbPosition.PositionsId,
                MitKundenbestellung = anbPosition.KundenbestellungZuGeordnet
            };
            return wareneingang;
        }

        private string _ErmittleLieferscheinNr(global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            // The position's own delivery note number is used when it has a DesAdvMenge with a
            // non-blank number or a KeyWkop; otherwise the settings value, and if that is null the
            // _LieferscheinNr field.
            if (_IstDesAdv(anbPosition) || _IstWareneingang(anbPosition)) {
                return anbPosition.Lieferscheinnummer;
            }
            return _BuchungsEinstellungen.LieferscheinNr ?? (_LieferscheinNr);
        }

        private string _ErmittleBestellEigenschaft(global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            // Positions with a KeyWkop keep their own property code; all others take the one from
            // the settings.
            if (_IstWareneingang(anbPosition)) {
                return anbPosition.Beig;
            }
            return _BuchungsEinstellungen.Beig;
        }

        private static bool _IstDesAdv(global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            return (anbPosition.DesAdvMenge > 0 && !string.IsNullOrWhiteSpace(anbPosition.Lieferscheinnummer));
        }

        private bool _IstWareneingang(global::GlobaleDefinitionen.AnbPosition anbPosition)
        {
            return anbPosition.KeyWkop != 0;
        }

        /// <summary>
        /// Both arguments must be stored here, because the later steps read only the fields; a null
        /// argument throws before anything is changed.
        /// </summary>
        protected virtual void _PruefeParameter(IList<global::GlobaleDefinitionen.AnbPosition> anbpositionen, WareneingangsBuchnungsEinstellungen wareneingangsBuchnungsEinstellungen)
        {
            if (anbpositionen == null) {
                throw new System.ArgumentNullException(nameof(anbpositionen));
            } else if (wareneingangsBuchnungsEinstellungen == null) {
                throw new System.ArgumentNullException(nameof(wareneingangsBuchnungsEinstellungen));
            }
            _Anbpositionen = anbpositionen;
            _BuchungsEinstellungen = wareneingangsBuchnungsEinstellungen;
        }

        private int _ErmittelBuchungsFiliale(int keyFili)
        {
            // Priority is the explicitly selected branch, then the position's branch, then the
            // branch for unallocated quantities. Example: selected 0 and position 12 give 12; both
            // 0 give KeyFiliUnverteilteMengen, which may itself be 0.
            if (!_BuchungsEinstellungen.KeyFiliAusgewaehlteFiliale.Equals(0)) {
                return _BuchungsEinstellungen.KeyFiliAusgewaehlteFiliale;
            }

            if (keyFili != 0) {
                return keyFili;
            }

            return _BuchungsEinstellungen.KeyFiliUnverteilteMengen;
        }
    }
}
