/*
 * Checks the Futter property of a Brie record under the Typ Futter. It maps the shared check onto
 * brie_futt_futter and brie_futt_bez, and its messages name the property "FutterSohle" after its
 * article number component.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using global::GlobaleDefinitionen;

    public class FutterPruefer : BrieEigenschaftsPrueferBasis {
        public FutterPruefer() {
            _Eigenschaft = "FutterSohle";
            _Bestandteil = ArtikelNrBestandteilTyp.FutterSohle;
            Typ = StandardbridgePruefer.Futter;
        }

        protected override string _Nr {
            get { return _Brie.brie_futt_futter; }
            set { _Brie.brie_futt_futter = value; }
        }

        protected override string _Bez {
            get { return _Brie.brie_futt_bez; ;}
            set { _Brie.brie_futt_bez = value; }
        }
    }
}
