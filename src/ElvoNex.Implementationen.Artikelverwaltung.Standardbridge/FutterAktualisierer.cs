/*
 * Binds the generic Brie master-data updater to Futt records. The overriding properties point the
 * base class's number and description slots at futt_futter/futt_bez of the current Futt and
 * brie_futt_futter/brie_futt_bez of the current Brie. The creation hook provides the new Futt
 * record that the base class fills from the Brie and saves.
 */
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;
namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class FutterAktualisierer : BrieStammdatenAktualisiererBasis<Futt, IFuttService>
    {
        protected override string _AbbNr
        {
            get { return this._Abbildung.futt_futter; }
            set { this._Abbildung.futt_futter = value; }
        }
        protected override string _AbbBez
        {
            get { return this._Abbildung.futt_bez; }
            set { this._Abbildung.futt_bez = value; }
        }
        protected override string _BrieNr
        {
            get { return this._Brie.brie_futt_futter; }
            set { this._Brie.brie_futt_futter = value; }
        }
        protected override string _BrieBez
        {
            get { return this._Brie.brie_futt_bez; }
            set { this._Brie.brie_futt_bez = value; }
        }

        public FutterAktualisierer() : this(new FuttImplementation())
        {
        }

        public FutterAktualisierer(IFuttService service) : base(service)
        {
            // Generated keys are a letter followed by 1 to 98, such as "L3".
            this._MaxKennzeichenLaenge = 3;
            // Only entries with a Futt number or description are processed; with none, the given
            // list is returned as it is.
            this._FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_futt_futter) || !string.IsNullOrEmpty(x.brie_futt_bez);
        }

        /// <summary>
        /// Requires _ServerParameter from the current run. The key comes from
        /// _ErstelleNeuesKennzeichen and is empty if the Brie already has a number; the description
        /// is filled in by the base class.
        /// </summary>
        protected override Futt _ErstelleNeueAbbildung()
        {
            Futt abb = new Futt
            {
                futt_mandant = this._ServerParameter.Mandant,
                futt_futter = this._ErstelleNeuesKennzeichen(),
                futt_bez = string.Empty,
                futt_editor = this._ServerParameter.Editor,
                futt_editdat = DatumsBereitsteller.Jetzt(),
                Status = ElementStatus.Unveraendert
            };

            return abb;
        }
    }
}
