/*
 * Binds the generic Brie master-data updater to Erle records. The overriding properties connect
 * the base class's number and description slots to erle_erlebnis/erle_bez of the current Erle and
 * brie_erle_erlebnis/brie_erle_bez of the current Brie. New Erle records are built here and
 * completed and saved by the base class.
 */
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ErlebnisAktualisierer : BrieStammdatenAktualisiererBasis<Erle, IErleService>
    {
        protected override string _AbbNr
        {
            get { return this._Abbildung.erle_erlebnis; }
            set { this._Abbildung.erle_erlebnis = value; }
        }
        protected override string _AbbBez
        {
            get { return this._Abbildung.erle_bez; }
            set { this._Abbildung.erle_bez = value; }
        }
        protected override string _BrieNr
        {
            get { return this._Brie.brie_erle_erlebnis; }
            set { this._Brie.brie_erle_erlebnis = value; }
        }
        protected override string _BrieBez
        {
            get { return this._Brie.brie_erle_bez; }
            set { this._Brie.brie_erle_bez = value; }
        }

        public ErlebnisAktualisierer() : this(new ErleImplementation())
        {
        }

        public ErlebnisAktualisierer(IErleService service) : base(service)
        {
            // With length 3, generated keys run from letter plus 1 up to letter plus 98, for
            // example "S12".
            this._MaxKennzeichenLaenge = 3;
            // A Brie entry without both an Erle number and description is ignored; if every entry
            // is ignored, the list comes back untouched.
            this._FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_erle_erlebnis) || !string.IsNullOrEmpty(x.brie_erle_bez);
        }

        /// <summary>
        /// Depends on _ServerParameter set by AktualisiereStammdaten. The key stays empty whenever
        /// the Brie already has a number, and the empty description is replaced from the Brie
        /// afterwards.
        /// </summary>
        protected override Erle _ErstelleNeueAbbildung()
        {
            Erle abb = new Erle
            {
                erle_mandant = this._ServerParameter.Mandant,
                erle_erlebnis = this._ErstelleNeuesKennzeichen(),
                erle_bez = string.Empty,
                erle_editor = this._ServerParameter.Editor,
                erle_editdat = DatumsBereitsteller.Jetzt(),
                Status = ElementStatus.Unveraendert
            };

            return abb;
        }
    }
}
