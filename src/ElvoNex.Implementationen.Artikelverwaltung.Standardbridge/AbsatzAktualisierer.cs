/*
 * Binds the generic Brie master-data updater to Absa records. The four overriding properties map
 * the base class's number and description slots onto absa_absa/absa_bez of the current Absa and
 * brie_absa_absa/brie_absa_bez of the current Brie. The creation hook builds the new Absa records
 * that the base class then fills in and saves.
 */
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class AbsatzAktualisierer : BrieStammdatenAktualisiererBasis<Absa, IAbsaService>
    {
        public AbsatzAktualisierer() : this(new AbsaImplementation())
        {
        }

        public AbsatzAktualisierer(IAbsaService service) : base(service)
        {
            // Generated keys are one letter plus a number from 1 to 98, for example "K7"; see
            // _ErstelleNeuesKennzeichen in the base class.
            this._MaxKennzeichenLaenge = 3;
            // Only Brie entries carrying an Absa number or description take part; if none do, the
            // list is returned unchanged.
            this._FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_absa_absa) || !string.IsNullOrEmpty(x.brie_absa_bez);
        }

        protected override string _AbbNr
        {
            get { return this._Abbildung.absa_absa; }
            set { this._Abbildung.absa_absa = value; }
        }
        protected override string _AbbBez
        {
            get { return this._Abbildung.absa_bez; }
            set { this._Abbildung.absa_bez = value; }
        }
        protected override string _BrieNr
        {
            get { return this._Brie.brie_absa_absa; }
            set { this._Brie.brie_absa_absa = value; }
        }
        protected override string _BrieBez
        {
            get { return this._Brie.brie_absa_bez; }
            set { this._Brie.brie_absa_bez = value; }
        }

        /// <summary>
        /// Called by the base class only during a run, so _ServerParameter is set. The description
        /// stays empty here and is filled from the Brie right afterwards.
        /// </summary>
        protected override Absa _ErstelleNeueAbbildung()
        {
            Absa abb = new Absa
            {
                absa_mandant = this._ServerParameter.Mandant,
                absa_absa = this._ErstelleNeuesKennzeichen(),
                absa_bez = string.Empty,
                absa_editor = this._ServerParameter.Editor,
                absa_editdat = DatumsBereitsteller.Jetzt(),
                Status = ElementStatus.Unveraendert
            };
            
            return abb;
        }

    }
}
