/*
 * Checks the Absatz property of a Brie record. It maps the shared number and description check
 * onto brie_absa_absa and brie_absa_bez, so a blank Absatz number can be taken from the article
 * number.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using global::GlobaleDefinitionen;

    public class AbsatzPruefer : BrieEigenschaftsPrueferBasis {
        public AbsatzPruefer() {
            _Eigenschaft = "Absatz";
            _Bestandteil = ArtikelNrBestandteilTyp.Absatz;
            Typ = StandardbridgePruefer.Absatz;
        }

        protected override string _Nr {
            get { return _Brie.brie_absa_absa; }
            set { _Brie.brie_absa_absa = value; }
        }

        protected override string _Bez {
            get { return _Brie.brie_absa_bez; ; }
            set { _Brie.brie_absa_bez = value; }
        }
    }
}
