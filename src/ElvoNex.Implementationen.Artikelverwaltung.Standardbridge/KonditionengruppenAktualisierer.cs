/*
 * Maps the condition-group fields of Brie rows onto Kond master data through the shared base
 * class. Unlike the trademark mapping, it carries a numeric key next to the code and description.
 * A new Kond takes its code from that key.
 */
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class KonditionengruppenAktualisierer : BrieStammdatenAktualisiererBasis<Kond, IKondService>
    {
        /// <summary>
        /// Read-only, because the key is only set when a record is built in _ErstelleNeueAbbildung.
        /// </summary>
        protected override int? _AbbKey
        {
            get
            {
                return _Abbildung.kond_key_kond;
            }
        }

        protected override string _AbbNr
        {
            get
            {
                return _Abbildung.kond_kond;
            }
            set
            {
                _Abbildung.kond_kond = value;
            }
        }

        protected override string _AbbBez
        {
            get
            {
                return _Abbildung.kond_bez;
            }
            set
            {
                _Abbildung.kond_bez = value;
            }
        }

        protected override int? _BrieKey
        {
            get
            {
                return _Brie.brie_key_kond;
            }
            set
            {
                _Brie.brie_key_kond = value;
            }
        }

        protected override string _BrieNr
        {
            get
            {
                return _Brie.brie_kond_kond;
            }
            set
            {
                _Brie.brie_kond_kond = value;
            }
        }

        protected override string _BrieBez
        {
            get
            {
                return _Brie.brie_kond_bez;
            }
            set
            {
                _Brie.brie_kond_bez = value;
            }
        }

        public KonditionengruppenAktualisierer()
            : this(new KondImplementation())
        {
        }

        public KonditionengruppenAktualisierer(IKondService service)
            : base(service)
        {
            // Sets a 6-character code limit and the table name "kond" for the base class.
            _MaxKennzeichenLaenge = 6;
            _TabellenName = "kond";
            // A row is handled if it has a condition code or a description.
            _FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_kond_kond)
                                    || !string.IsNullOrEmpty(x.brie_kond_bez);
        }

        protected override Kond _ErstelleNeueAbbildung()
        {
            // One key is drawn and used both as the numeric key and as the text code; a key of 42
            // gives kond_kond "42".
            var kondKey = _HoleNeuenSchluessel();
            var neueAbb = new Kond();
            neueAbb.kond_mandant = _ServerParameter.Mandant;
            neueAbb.kond_key_kond = kondKey;
            neueAbb.kond_kond = kondKey.ToString();
            // The description starts empty.
            neueAbb.kond_bez = string.Empty;
            neueAbb.kond_editor = _ServerParameter.Editor;
            neueAbb.kond_editdat = DatumsBereitsteller.Jetzt();
            neueAbb.Status = ElementStatus.Neu;

            return neueAbb;
        }

        protected override bool _StammdatenInBrieUnvollstaendig()
        {
            // True if the code, the description or the key is missing; a row with code and
            // description but a null key counts as incomplete.
            return string.IsNullOrEmpty(_BrieNr)
                   || string.IsNullOrEmpty(_BrieBez)
                   || _BrieKey == null;
        }
    }
}
