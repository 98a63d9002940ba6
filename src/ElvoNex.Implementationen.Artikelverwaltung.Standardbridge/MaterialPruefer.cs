/*
 * Checks the Material property of a Brie record. It maps the shared number and description check
 * onto brie_matr_matr and brie_matr_bez, so a blank Material number can be derived from the
 * article number.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using global::GlobaleDefinitionen;

    public class MaterialPruefer : BrieEigenschaftsPrueferBasis {
        public MaterialPruefer() {
            _Eigenschaft = "Material";
            _Bestandteil = ArtikelNrBestandteilTyp.Material;
            Typ = StandardbridgePruefer.Material;
        }

        protected override string _Nr {
            get { return _Brie.brie_matr_matr; }
            set { _Brie.brie_matr_matr = value; }
        }

        protected override string _Bez {
            get { return _Brie.brie_matr_bez; ;}
            set { _Brie.brie_matr_bez = value; }
        }
    }
}
