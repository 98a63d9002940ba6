/*
 * Checks the Weite property of a Brie record. It maps the shared number and description check onto
 * brie_weit_weite and brie_weit_bez, so a blank Weite number can be cut out of the article number.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using global::GlobaleDefinitionen;

    public class WeitenPruefer : BrieEigenschaftsPrueferBasis {
        public WeitenPruefer() {
            _Eigenschaft = "Weite";
            _Bestandteil = ArtikelNrBestandteilTyp.Weite;
            Typ = StandardbridgePruefer.Weiten;
        }

        protected override string _Nr {
            get { return _Brie.brie_weit_weite; }
            set { _Brie.brie_weit_weite = value; }
        }

        protected override string _Bez {
            get { return _Brie.brie_weit_bez; ; }
            set { _Brie.brie_weit_bez = value; }
        }
    }
}
