/*
 * Binds the generic Brie master-data updater to Form records. The overridden properties link
 * number and description to form_form/form_bez of the current Form and
 * brie_form_form/brie_form_bez of the current Brie. The constructor sets the key length and entry
 * filter, and the creation hook supplies new Form records that the base class completes and saves.
 */
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class FormAktualisierer : BrieStammdatenAktualisiererBasis<Form, IFormService>
    {
        protected override string _AbbNr
        {
            get { return this._Abbildung.form_form; }
            set { this._Abbildung.form_form = value; }
        }
        protected override string _AbbBez
        {
            get { return this._Abbildung.form_bez; }
            set { this._Abbildung.form_bez = value; }
        }
        protected override string _BrieNr
        {
            get { return this._Brie.brie_form_form; }
            set { this._Brie.brie_form_form = value; }
        }
        protected override string _BrieBez
        {
            get { return this._Brie.brie_form_bez; }
            set { this._Brie.brie_form_bez = value; }
        }

        public FormAktualisierer() : this(new FormImplementation())
        {
        }

        public FormAktualisierer(IFormService service) : base(service)
        {
            // Length 3 limits generated keys to one letter plus 1 to 98.
            this._MaxKennzeichenLaenge = 3;
            // Entries lacking both a Form number and description are left out of the whole run.
            this._FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_form_form) || !string.IsNullOrEmpty(x.brie_form_bez);
        }

        /// <summary>
        /// Uses the server parameters of the running call. The key is generated from the Brie
        /// description only when the Brie has no number, and the description is set from the Brie
        /// afterwards.
        /// </summary>
        protected override Form _ErstelleNeueAbbildung()
        {
            Form abb = new Form
            {
                form_mandant = this._ServerParameter.Mandant,
                form_form = this._ErstelleNeuesKennzeichen(),
                form_bez = string.Empty,
                form_editor = this._ServerParameter.Editor,
                form_editdat = DatumsBereitsteller.Jetzt(),
                Status = ElementStatus.Unveraendert
            };

            return abb;
        }
    }
}
