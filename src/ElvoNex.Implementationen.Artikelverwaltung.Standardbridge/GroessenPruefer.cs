/*
 * Checks that a Brie record carries some size information. Either brie_groesse or brie_grps_druck
 * is enough.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using System;

    using global::GlobaleDefinitionen;

    public class GroessenPruefer : BriePrueferBasis {
        public GroessenPruefer() {
            Typ = StandardbridgePruefer.Groessen;
        }

        /// <inheritdoc/>
        public override string Pruefe(Brie brie) {
            _Init();

            try {
                // Either non-blank field lets the record pass with an empty result. Only when both
                // are blank is the missing-size message returned, and it replaces rather than
                // appends to anything earlier.
                if (!string.IsNullOrWhiteSpace(brie.brie_groesse)) {
                    return string.Empty;
                }

                if (!string.IsNullOrWhiteSpace(brie.brie_grps_druck)) {
                    return string.Empty;
                }

                return ResourcenManager["EswurdenkeineGroessenangabegemacht"];
            }
            catch (Exception ausnahme) {
                ElvoNex.LogSchreiber.SchreibeException(LogLevel.Error, ausnahme, "User", "GroessenPruefer");
                return "Fehler beim Prüfen der Größen des Brie-Satzes: " + ausnahme.Message;
            }
        }
    }
}
