/*
 * Adapts the generic Brie master-data updater to service records (Serv). Unlike the plain
 * variants, it also binds a numeric key: _AbbKey reads serv_key_serv, and _BrieKey reads and
 * writes brie_key_serv. A new service takes its key from _HoleNeuenSchluessel, uses that key as
 * its number and starts with an empty description. An import row counts as incomplete unless it
 * has a number, a description and a key.
 */
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class ServicesAktualisierer : BrieStammdatenAktualisiererBasis<Serv, IServService>
    {
        /// <summary>
        /// The key has only a getter on the record side; it is set once, when the record is
        /// created.
        /// </summary>
        protected override int? _AbbKey
        {
            get { return _Abbildung.serv_key_serv; }
        }

        protected override string _AbbNr
        {
            get { return _Abbildung.serv_serv; }
            set { _Abbildung.serv_serv = value; }
        }

        protected override string _AbbBez
        {
            get { return _Abbildung.serv_bez; }
            set { _Abbildung.serv_bez = value; }
        }

        protected override int? _BrieKey
        {
            get { return _Brie.brie_key_serv; }
            set { _Brie.brie_key_serv = value; }
        }

        protected override string _BrieNr
        {
            get { return _Brie.brie_serv_serv; }
            set { _Brie.brie_serv_serv = value; }
        }

        protected override string _BrieBez
        {
            get { return _Brie.brie_serv_bez; }
            set { _Brie.brie_serv_bez = value; }
        }

        public ServicesAktualisierer()
            : this(new ServImplementation())
        {
        }

        public ServicesAktualisierer(IServService service)
            : base(service)
        {
            _MaxKennzeichenLaenge = 6;
            // The table name "serv" and the length limit 6 are stored for the base class.
            _TabellenName = "serv";
            // Rows with neither a service number nor a service description are skipped.
            _FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_serv_serv) || !string.IsNullOrEmpty(x.brie_serv_bez);
        }

        protected override Serv _ErstelleNeueAbbildung()
        {
            // Example: a key of 42 gives serv_key_serv 42 and serv_serv "42", so number and key
            // always match for records created here.
            var key = _HoleNeuenSchluessel();

            var neueStammdaten = new Serv
                                     {
                                         serv_mandant = _ServerParameter.Mandant,
                                         serv_key_serv = key,
                                         serv_serv = key.ToString(),
                                         serv_bez = string.Empty,
                                         serv_editor = _ServerParameter.Editor,
                                         serv_editdat = DatumsBereitsteller.Jetzt(),
                                         Status = ElementStatus.Neu
                                     };
            return neueStammdaten;
        }

        protected override bool _StammdatenInBrieUnvollstaendig()
        {
            // Example: a row with number "A1" and description "Pflege" but no key still counts as
            // incomplete.
            return string.IsNullOrEmpty(_BrieNr) || string.IsNullOrEmpty(_BrieBez) || !_BrieKey.HasValue;
        }
    }
}
