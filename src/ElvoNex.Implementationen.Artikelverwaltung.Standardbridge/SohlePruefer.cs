/*
 * Checks the Sohle property of a Brie record. It maps the shared number and description check onto
 * brie_sohl_sohle and brie_sohl_bez, so a blank Sohle number can be taken from the article number.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using global::GlobaleDefinitionen;

    public class SohlePruefer : BrieEigenschaftsPrueferBasis {
        public SohlePruefer() {
            _Eigenschaft = "Sohle";
            _Bestandteil = ArtikelNrBestandteilTyp.Sohle;
            Typ = StandardbridgePruefer.Sohle;
        }

        protected override string _Nr {
            get { return _Brie.brie_sohl_sohle; }
            set { _Brie.brie_sohl_sohle = value; }
        }

        protected override string _Bez {
            get { return _Brie.brie_sohl_bez; ;}
            set { _Brie.brie_sohl_bez = value; }
        }
    }
}
