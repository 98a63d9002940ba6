/*
 * Checks the colour property of a Brie record. It maps the shared number and description check
 * onto brie_farb_farbe and brie_farb_bez, using the Farbe component to cut a missing number out of
 * the article number.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using global::GlobaleDefinitionen;

    public class FarbenPruefer : BrieEigenschaftsPrueferBasis {
        public FarbenPruefer() {
            _Eigenschaft = "Farbe";
            _Bestandteil = ArtikelNrBestandteilTyp.Farbe;
            Typ = StandardbridgePruefer.Farben;
        }

        protected override string _Nr {
            get { return _Brie.brie_farb_farbe; }
            set { _Brie.brie_farb_farbe = value; }
        }

        protected override string _Bez {
            get { return _Brie.brie_farb_bez; ;}
            set { _Brie.brie_farb_bez = value; }
        }
    }
}
