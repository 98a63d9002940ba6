/*
 * Binds the generic Brie master-data updater to Farb records, mapping number and description onto
 * farb_farbe/farb_bez and brie_farb_farbe/brie_farb_bez. Unlike the other bindings in this
 * namespace, it requires a Brie number that parses as an integer. Entries that have a description
 * but no number, or whose number is not numeric, get ImportStatus.ErmittelnFehlgeschlagen and are
 * marked Geaendert. No Farb record is created for them.
 */
using ElvoNex.Tools;
using GlobaleDefinitionen;
using Implementationen;


namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class FarbenAktualisierer : BrieStammdatenAktualisiererBasis<Farb, IFarbService>
    {

        protected override string _AbbNr
        {
            get { return this._Abbildung.farb_farbe; }
            set { this._Abbildung.farb_farbe = value; }
        }
        protected override string _AbbBez
        {
            get { return this._Abbildung.farb_bez; }
            set { this._Abbildung.farb_bez = value; }
        }

        protected override string _BrieNr
        {
            get { return this._Brie.brie_farb_farbe; }
            set { this._Brie.brie_farb_farbe = value; }
        }
        protected override string _BrieBez
        {
            get { return this._Brie.brie_farb_bez; }
            set { this._Brie.brie_farb_bez = value; }
        }

        public FarbenAktualisierer() : this(new FarbImplementation())
        {
        }

        public FarbenAktualisierer(IFarbService service) : base(service)
        {
            // Keys are generated only when the Brie has no number, and such entries are flagged
            // below, so a generated key is rarely used here.
            this._MaxKennzeichenLaenge = 3;
            this._FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_farb_farbe) || !string.IsNullOrEmpty(x.brie_farb_bez); 
        }

        protected override Farb _ErstelleNeueAbbildung()
        {
            Farb abb = new Farb
            {
                farb_mandant = this._ServerParameter.Mandant,
                farb_farbe = this._ErstelleNeuesKennzeichen(),
                farb_bez = string.Empty,
                farb_editor = this._ServerParameter.Editor,
                farb_editdat = DatumsBereitsteller.Jetzt(),
                Status = ElementStatus.Unveraendert
            };

            return abb;
        }

        /// <summary>
        /// Flagged entries return before the base class runs, so no Farb record is queued or added
        /// to the loaded list for them.
        /// </summary>
        protected override void _LegeNeueStammdatenAn(Brie brie)
        {
            if (_BrieNrNichtVorhandenOderNichtGueltig()) return;

            base._LegeNeueStammdatenAn(brie);
        }


        /// <summary>
        /// Returning true for flagged entries makes _GibtEsNeueStammdaten go on to the update pass.
        /// A description-only Brie is already caught as incomplete before this check. If its
        /// description is stored, it takes the fill-in path and is not flagged.
        /// </summary>
        protected override bool _BrieStammdatenInIposNichtVorhanden()
        {
            if (_BrieNrNichtVorhandenOderNichtGueltig()) return true;

            return base._BrieStammdatenInIposNichtVorhanden();
        }

        /// <summary>
        /// Example: number "12" passes; "R7" fails, and so does an entry with a description but no
        /// number. The status is changed on every call that fails, and Geaendert lets the caller
        /// save the import status.
        /// </summary>
        private bool _BrieNrNichtVorhandenOderNichtGueltig()
        {
            int parsed;

            if (!string.IsNullOrEmpty(_BrieBez) && string.IsNullOrEmpty(_BrieNr) ||
                !string.IsNullOrEmpty(_BrieNr) && !int.TryParse(_BrieNr, out parsed))
            {
                _Brie.brie_importstatus = (byte)ImportStatus.ErmittelnFehlgeschlagen;
                _Brie.Status = ElementStatus.Geaendert;
                return true;
            }

            return false;
        }
    }
}
