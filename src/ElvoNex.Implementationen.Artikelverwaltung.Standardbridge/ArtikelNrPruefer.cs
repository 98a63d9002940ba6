/*
 * Checks the article number of a Brie record against the configured length. It also checks that
 * the number holds only digits once the separator characters that the article number definition
 * contains have been removed.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using System;
    using System.Linq;

    using ElvoNex.Resourcen;
    using global::GlobaleDefinitionen;

    public class ArtikelNrPruefer : BriePrueferBasis {
        /// <summary>
        /// Expected length of brie_anr, copied from the component manager in Initialisierung, so
        /// Pruefe depends on that call having run first.
        /// </summary>
        private byte _AnzahlStellenArtNr;

        public ArtikelNrPruefer() {
            Typ = StandardbridgePruefer.ArtikelNr;
        }

        public override void Initialisierung(IArtikelNrBestandteileverwalter ermittler) {
            base.Initialisierung(ermittler);
            _AnzahlStellenArtNr = ermittler.AnzahlStellenArtNr;
        }

        public override string Pruefe(Brie brie) {
            _Init();

            try {
                // A blank article number is not reported here and yields no message at all.
                if (string.IsNullOrWhiteSpace(brie.brie_anr)) {
                    return string.Empty;
                }

                // The length is compared before separators are removed, so separator characters
                // count toward the expected length.
                if (brie.brie_anr.Length != _AnzahlStellenArtNr) {
                    return string.Format(ResourcenManager["DieAnzahlStellenderArtikelNrstimmtnichtmitderVorgabeüberein"], brie.brie_anr.Length, _AnzahlStellenArtNr);
                }

                var artNr = brie.brie_anr;
                // Each separator is stripped only if the definition contains it. For example, with
                // GlobusTrenner the number 12.345 becomes 12345 and passes the digit test, while a
                // '-' stays unless MinusTrenner is defined.
                if (_Ermittler.Enthaelt(ArtikelNrBestandteilTyp.GlobusTrenner)) {
                    artNr = artNr.Replace(".", string.Empty);
                }

                if (_Ermittler.Enthaelt(ArtikelNrBestandteilTyp.MinusTrenner)) {
                    artNr = artNr.Replace("-", string.Empty);
                }

                if (_Ermittler.Enthaelt(ArtikelNrBestandteilTyp.PlusTrenner)) {
                    artNr = artNr.Replace("+", string.Empty);
                }

                if (_Ermittler.Enthaelt(ArtikelNrBestandteilTyp.UnterstrichTrenner)) {
                    artNr = artNr.Replace("_", string.Empty);
                }

                // On success the accumulated _Fehler is returned unchanged, and on failure the
                // non-digit message is appended to it.
                if (artNr.All(char.IsDigit)) {
                    return _Fehler;
                }

                _Fehler += ResourcenManager["DieArtikelNrenthältnichtnurZiffern"];
                return _Fehler;
            }
            catch (Exception ausnahme) {
                ElvoNex.LogSchreiber.SchreibeException(LogLevel.Error, ausnahme, "User", "ArtikelNrPruefer");
                return "Fehler beim Prüfen der ArtikelNr des Brie-Satzes: " + ausnahme.Message;
            }
        }
    }
}
