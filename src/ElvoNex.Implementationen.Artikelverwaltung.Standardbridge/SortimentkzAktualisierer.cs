/*
 * Adapts the generic Brie master-data updater to assortment-code records (Stkz). Besides number
 * and description, it binds a numeric key: stkz_key_stkz on the record, and brie_key_stkz on the
 * import row. A new record takes its key from _HoleNeuenSchluessel and uses that key as its
 * number. A row is incomplete unless number, description and key are all present.
 */
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class SortimentkzAktualisierer : BrieStammdatenAktualisiererBasis<Stkz, IStkzService>
    {
        /// <summary>
        /// Read-only on the record side; the key is set only when a record is created.
        /// </summary>
        protected override int? _AbbKey
        {
            get { return _Abbildung.stkz_key_stkz; }
        }

        protected override string _AbbNr
        {
            get { return _Abbildung.stkz_stkz; }
            set { _Abbildung.stkz_stkz = value; }
        }

        protected override string _AbbBez
        {
            get { return _Abbildung.stkz_bez; }
            set { _Abbildung.stkz_bez = value; }
        }

        protected override int? _BrieKey
        {
            get { return _Brie.brie_key_stkz; }
            set { _Brie.brie_key_stkz = value; }
        }

        protected override string _BrieNr
        {
            get { return _Brie.brie_stkz_stkz; }
            set { _Brie.brie_stkz_stkz = value; }
        }

        protected override string _BrieBez
        {
            get { return _Brie.brie_stkz_bez; }
            set { _Brie.brie_stkz_bez = value; }
        }

        public SortimentkzAktualisierer()
            : this(new StkzImplementation())
        {
        }

        public SortimentkzAktualisierer(IStkzService service)
            : base(service)
        {
            _MaxKennzeichenLaenge = 6;
            // The table name "stkz" and the length limit 6 are stored for the base class.
            _TabellenName = "stkz";
            // Rows with neither an assortment number nor an assortment description are skipped.
            _FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_stkz_stkz) || !string.IsNullOrEmpty(x.brie_stkz_bez);
        }

        protected override Stkz _ErstelleNeueAbbildung()
        {
            // Example: key 7 gives stkz_key_stkz 7 and stkz_stkz "7"; the description starts
            // empty.
            var key = _HoleNeuenSchluessel();
            var neueStammdaten = new Stkz
                                     {
                                         stkz_mandant = _ServerParameter.Mandant,
                                         stkz_key_stkz = key,
                                         stkz_stkz = key.ToString(),
                                         stkz_bez = string.Empty,
                                         stkz_editor = _ServerParameter.Editor,
                                         stkz_editdat = DatumsBereitsteller.Jetzt(),
                                         Status = ElementStatus.Neu
                                     };
            return neueStammdaten;
        }

        protected override bool _StammdatenInBrieUnvollstaendig()
        {
            // Example: number and description present but brie_key_stkz null still counts as
            // incomplete.
            return string.IsNullOrEmpty(_BrieNr) || string.IsNullOrEmpty(_BrieBez) || !_BrieKey.HasValue;
        }
    }
}
