/*
 * Checks the Warengruppe of a Brie record. The expected length comes from the article number
 * definition and depends on the istFedas flag, so Initialisierung with that flag must run before
 * Pruefe. A filled brie_warengrp is checked for length and digits. A blank one is built from
 * components of brie_anr, written into the record, and then checked the same way. If nothing can
 * be derived, a missing-Warengruppe message is returned.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using System.Linq;

    using global::GlobaleDefinitionen;

    // ReSharper disable once InheritdocConsiderUsage
    public class WarengruppenPruefer : BriePrueferBasis, IWarengruppenPruefer {
        /// <summary>
        /// Zero means no length is known, and then the length check is skipped.
        /// </summary>
        private byte _AnzahlStelleWarengruppe;
        private bool _IstFedas;

        public WarengruppenPruefer() {
            Typ = StandardbridgePruefer.Warengruppen;
        }

        public void Initialisierung(IArtikelNrBestandteileverwalter ermittler, bool istFedas) {
            base.Initialisierung(ermittler);
            _IstFedas = istFedas;
            _AnzahlStelleWarengruppe = 0;
            // Without the Fedas flag, the length is that of the PraefixKette component, or zero if
            // the definition lacks it.
            if (!_IstFedas) {
                if (ermittler.Enthaelt(ArtikelNrBestandteilTyp.PraefixKette)) {
                    _AnzahlStelleWarengruppe = ermittler.Gebe(ArtikelNrBestandteilTyp.PraefixKette).AnzahlStellen;
                }

                return;
            }

            // A length is set only if all four Fedas components exist. For example, component
            // lengths 1, 2, 1 and 2 give an expected length of 6, and if any one is missing the
            // length stays 0.
            if (ermittler.Enthaelt(ArtikelNrBestandteilTyp.FedasGruppe)
               && ermittler.Enthaelt(ArtikelNrBestandteilTyp.FedasSachgruppe)
               && ermittler.Enthaelt(ArtikelNrBestandteilTyp.FedasObjektart)
               && ermittler.Enthaelt(ArtikelNrBestandteilTyp.FedasObergruppe)) {
                _AnzahlStelleWarengruppe = (byte)(ermittler.Gebe(ArtikelNrBestandteilTyp.FedasGruppe).AnzahlStellen
                                            + ermittler.Gebe(ArtikelNrBestandteilTyp.FedasSachgruppe).AnzahlStellen
                                            + ermittler.Gebe(ArtikelNrBestandteilTyp.FedasObjektart).AnzahlStellen
                                            + ermittler.Gebe(ArtikelNrBestandteilTyp.FedasObergruppe).AnzahlStellen);
            }
        }

        public override string Pruefe(Brie brie) {
            _Init();
            return _Pruefe(brie);
        }

        private string _Pruefe(Brie brie) {
            if (!string.IsNullOrWhiteSpace(brie.brie_warengrp)) {
                return _PruefeWarengruppeAufLaengeUndZahl(brie);
            }
            return _ErmittleUndPruefeWarengruppe(brie);
        }

        private string _ErmittleUndPruefeWarengruppe(Brie brie) {
            var warengruppe = _ErmittleWarengruppeAusDerArtikelnummer(brie);
            if (!string.IsNullOrWhiteSpace(warengruppe)) {
                // The derived value is stored in the record before checking, so later checkers and
                // the caller see the filled Warengruppe.
                brie.brie_warengrp = warengruppe;
                return _PruefeWarengruppeAufLaengeUndZahl(brie);
            }
            else {
                _Fehler += ResourcenManager["EsIstKeineWarengruppeVorhanden"];
                return _Fehler;
            }
        }

        private string _ErmittleWarengruppeAusDerArtikelnummer(Brie brie) {
            if (string.IsNullOrWhiteSpace(brie.brie_anr)) {
                return string.Empty;
            }

            if (!_IstFedas) {
                return _ErmittleEasWarengruppeAusDerArtikelnummer(brie);
            }
            return _ErmittleFedasWarengruppeAusDerArtikelnummer(brie);
        }

        private string _ErmittleFedasWarengruppeAusDerArtikelnummer(Brie brie) {
            // Missing or too-short components each contribute an empty string, so the result can
            // hold only some of the four parts and then fail the length check.
            return _ErmittleArtikelNrBestandteil(brie.brie_anr, ArtikelNrBestandteilTyp.FedasGruppe)
                 + _ErmittleArtikelNrBestandteil(brie.brie_anr, ArtikelNrBestandteilTyp.FedasSachgruppe)
                 + _ErmittleArtikelNrBestandteil(brie.brie_anr, ArtikelNrBestandteilTyp.FedasObjektart)
                 + _ErmittleArtikelNrBestandteil(brie.brie_anr, ArtikelNrBestandteilTyp.FedasObergruppe);
        }

        private string _ErmittleEasWarengruppeAusDerArtikelnummer(Brie brie) {
            return _ErmittleArtikelNrBestandteil(brie.brie_anr, ArtikelNrBestandteilTyp.PraefixKette);
        }

        private string _ErmittleArtikelNrBestandteil(string anr, ArtikelNrBestandteilTyp bestandteilTyp) {
            var albaKey = _Ermittler.Gebe(bestandteilTyp);
            // StartPos is 1-based. The guard compares only the length of the article number with
            // AnzahlStellen.
            if (albaKey != null && anr.Length >= albaKey.AnzahlStellen) {
                return anr.Substring(albaKey.StartPos - 1, albaKey.AnzahlStellen);
            }

            return string.Empty;
        }

        private string _PruefeWarengruppeAufLaengeUndZahl(Brie brie) {
            // The length message is assigned with =, replacing earlier text, while the digit
            // message is appended. A Warengruppe of 12a with an expected length of 4 therefore
            // yields both messages.
            if (brie.brie_warengrp.Length != _AnzahlStelleWarengruppe && _AnzahlStelleWarengruppe > 0) {
                _Fehler = string.Format(ResourcenManager["DieAnzahlStellenderWarengruppestimmtnichtmitderVorgabeueberein"], brie.brie_warengrp.Length, _AnzahlStelleWarengruppe);
            }

            if (!brie.brie_warengrp.All(char.IsDigit)) {
                _Fehler += ResourcenManager["DieWarengruppeenthaeltnichtnurZiffern"];
            }

            return _Fehler;
        }
    }
}
