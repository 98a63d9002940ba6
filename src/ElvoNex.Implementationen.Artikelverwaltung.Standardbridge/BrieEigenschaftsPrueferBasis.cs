/*
 * Shared check for Brie properties that have a number and a description. Pruefe stores the record
 * and skips properties that the article number definition lacks. Otherwise a blank number is cut
 * out of brie_anr and written back through the subclass's _Nr setter. Subclasses only set
 * _Eigenschaft, _Bestandteil and Typ, and map _Nr and _Bez to their Brie fields.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using System;

    using global::GlobaleDefinitionen;

    /// <summary>
    /// Basisklasse für das prüfen eines Brie-Satzes, der eine Nr und Bez-Eigenschaft enthält.
    /// </summary>
    public abstract class BrieEigenschaftsPrueferBasis : BriePrueferBasis {
        protected string _Eigenschaft;
        protected ArtikelNrBestandteilTyp _Bestandteil;
        /// <summary>
        /// Record of the current Pruefe call. _Nr and _Bez read and write through it, so
        /// _Initialisiere must set it before either is used.
        /// </summary>
        protected Brie _Brie;

        protected abstract string _Nr { get; set; }

        protected abstract string _Bez { get; set; }

        public override string Pruefe(Brie brie) {
            _Initialisiere(brie);
            try {
                // Properties that are not a component of the article number are not checked and
                // produce no message.
                if (!_Ermittler.Enthaelt(_Bestandteil)) {
                    return string.Empty;
                }

                _PruefeNrUndBez();
                return _Fehler;
            }
            catch (Exception ausnahme) {
                ElvoNex.LogSchreiber.SchreibeException(LogLevel.Error, ausnahme, "User", "BrieEigenschaftsPrueferBasis." + _Eigenschaft);
                return string.Format("Fehler beim Prüfen von {0} des Brie-Satzes: {1}.", _Eigenschaft, ausnahme.Message);
            }
        }

        protected void _Initialisiere(Brie brie) {
            _Init();
            _Brie = brie;
        }

        /// <summary>
        /// A filled number ends the check. If there is no article number but a description is
        /// present, the record passes without a message, yet NrFehlt is still set.
        /// </summary>
        protected virtual void _PruefeNrUndBez() {
            if (!string.IsNullOrWhiteSpace(_Nr)) {
                return;
            }

            if (!string.IsNullOrWhiteSpace(_Brie.brie_anr)) {
                _ErmittleArtikelNrBestandteilAusDerArtikelnummer();
            }
            else {
                NrFehlt = true;
                if (string.IsNullOrWhiteSpace(_Bez)) {
                    _Fehler += string.Format(ResourcenManager["IstBestandteilderArtikelNrunddieNrunddieBezeichnungsindnichtangegeben"], _Eigenschaft);
                }
            }
        }

        private void _ErmittleArtikelNrBestandteilAusDerArtikelnummer() {
            var albaKey = _Ermittler.Gebe(_Bestandteil);
            // NrFehlt is also set when the definition has no entry for this component or the
            // article number is shorter than its length.
            if (albaKey == null || _Brie.brie_anr.Length < albaKey.AnzahlStellen) {
                NrFehlt = true;
                _Fehler += string.Format(ResourcenManager["EsKonnteKeineEigenschaftXAusDerArtikelnummerErmitteltWerden"], _Eigenschaft);
                return;
            }

            // StartPos is 1-based, so StartPos 3 with AnzahlStellen 2 turns the article number
            // 12345678 into 34.
            var wert = _Brie.brie_anr.Substring(albaKey.StartPos - 1, albaKey.AnzahlStellen);
            _TrageEigenschaftwertEin(wert);
        }

        /// <summary>
        /// Writes the derived value into the record, so later checkers and the caller see it. Any
        /// other component type throws, and Pruefe turns that into a formatted error message.
        /// </summary>
        private void _TrageEigenschaftwertEin(string wert) {
            switch (_Bestandteil) {
                case ArtikelNrBestandteilTyp.Farbe:
                case ArtikelNrBestandteilTyp.Material:
                case ArtikelNrBestandteilTyp.Form:
                case ArtikelNrBestandteilTyp.Weite:
                case ArtikelNrBestandteilTyp.Absatz:
                case ArtikelNrBestandteilTyp.Erlebnis:
                case ArtikelNrBestandteilTyp.FutterSohle:
                case ArtikelNrBestandteilTyp.Sohle:
                    _Nr = wert;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
