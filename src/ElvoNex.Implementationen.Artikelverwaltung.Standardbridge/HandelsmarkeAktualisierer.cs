/*
 * Maps the trademark fields of Brie rows onto Trmk master data through the shared base class. The
 * class supplies the field mapping in both directions, the row filter and the construction of a
 * new Trmk record.
 */
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class HandelsmarkeAktualisierer : BrieStammdatenAktualisiererBasis<Trmk, ITrmkService>
    {
        protected override string _AbbNr
        {
            get
            {
                return _Abbildung.trmk_trademark;
            }
            set
            {
                _Abbildung.trmk_trademark = value;
            }
        }

        protected override string _AbbBez
        {
            get
            {
                return _Abbildung.trmk_bez;
            }
            set
            {
                _Abbildung.trmk_bez = value;
            }
        }

        protected override string _BrieNr
        {
            get
            {
                return _Brie.brie_trmk_trademark;
            }
            set
            {
                _Brie.brie_trmk_trademark = value;
            }
        }

        protected override string _BrieBez
        {
            get
            {
                return _Brie.brie_trmk_bez;
            }
            set
            {
                _Brie.brie_trmk_bez = value;
            }
        }

        public HandelsmarkeAktualisierer()
            : this(new TrmkImplementation())
        {
        }

        public HandelsmarkeAktualisierer(ITrmkService service)
            : base(service)
        {
            // Length limit for generated trademark codes, here 4 characters.
            _MaxKennzeichenLaenge = 4;
            // A row is handled if it has either a trademark code or a description.
            _FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_trmk_trademark)
                                    || !string.IsNullOrEmpty(x.brie_trmk_bez);
        }

        protected override Trmk _ErstelleNeueAbbildung()
        {
            // A new Trmk gets the tenant, a generated code, an empty description, and the editor
            // and timestamp. Its status is set to Neu.
            var neueAbb = new Trmk();
            neueAbb.trmk_mandant = _ServerParameter.Mandant;
            neueAbb.trmk_trademark = _ErstelleNeuesKennzeichen();
            neueAbb.trmk_bez = string.Empty;
            neueAbb.trmk_editor = _ServerParameter.Editor;
            neueAbb.trmk_editdat = DatumsBereitsteller.Jetzt();
            neueAbb.Status = ElementStatus.Neu;

            return neueAbb;
        }
    }
}
