/*
 * Checks the Form property of a Brie record. It maps the shared number and description check onto
 * brie_form_form and brie_form_bez, so a blank Form number can come from the article number.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {
    using global::GlobaleDefinitionen;

    public class FormPruefer : BrieEigenschaftsPrueferBasis {
        public FormPruefer() {
            _Eigenschaft = "Form";
            _Bestandteil = ArtikelNrBestandteilTyp.Form;
            Typ = StandardbridgePruefer.Form;
        }

        protected override string _Nr {
            get { return _Brie.brie_form_form; }
            set { _Brie.brie_form_form = value; }
        }

        protected override string _Bez {
            get { return _Brie.brie_form_bez; ; }
            set { _Brie.brie_form_bez = value; }
        }
    }
}
