/*
 * Checks the Erlebnis property of a Brie record. It maps the shared number and description check
 * onto brie_erle_erlebnis and brie_erle_bez, so a blank Erlebnis number is taken from the article
 * number when possible.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using global::GlobaleDefinitionen;

    public class ErlebnisPruefer : BrieEigenschaftsPrueferBasis {
        public ErlebnisPruefer() {
            _Eigenschaft = "Erlebnis";
            _Bestandteil = ArtikelNrBestandteilTyp.Erlebnis;
            Typ = StandardbridgePruefer.Erlebnis;
        }

        protected override string _Nr {
            get { return _Brie.brie_erle_erlebnis; }
            set { _Brie.brie_erle_erlebnis = value; }
        }

        protected override string _Bez {
            get { return _Brie.brie_erle_bez; ; }
            set { _Brie.brie_erle_bez = value; }
        }
    }
}
