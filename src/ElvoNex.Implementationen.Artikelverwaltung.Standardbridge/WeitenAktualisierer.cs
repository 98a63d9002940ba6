/*
 * Adapts the generic Brie master-data updater to width records (Weit). It binds the base class's
 * number and description properties to the weit_* columns of the record and the brie_weit_*
 * columns of the import row. New widths get a generated code of at most four characters and an
 * empty description.
 */
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class WeitenAktualisierer : BrieStammdatenAktualisiererBasis<Weit, IWeitService>
    {
        /// <summary>
        /// _Abbildung is the Weit record being handled and _Brie the current import row.
        /// </summary>
        protected override string _AbbNr
        {
            get { return _Abbildung.weit_weite; }
            set { _Abbildung.weit_weite = value; }
        }

        protected override string _AbbBez
        {
            get { return _Abbildung.weit_bez; }
            set { _Abbildung.weit_bez = value; }
        }

        protected override string _BrieNr
        {
            get { return _Brie.brie_weit_weite; }
            set { _Brie.brie_weit_weite = value; }
        }

        protected override string _BrieBez
        {
            get { return _Brie.brie_weit_bez; }
            set { _Brie.brie_weit_bez = value; }
        }

        public WeitenAktualisierer()
            : this(new WeitImplementation())
        {
        }

        public WeitenAktualisierer(IWeitService service)
            : base(service)
        {
            // The code-length limit is read by the base class.
            _MaxKennzeichenLaenge = 4;
            // Rows with neither a width number nor a width description are skipped.
            _FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_weit_weite) || !string.IsNullOrEmpty(x.brie_weit_bez);
        }

        protected override Weit _ErstelleNeueAbbildung()
        {
            // Only the code is filled in; the description starts empty, and the creation time
            // comes from DatumsBereitsteller.
            var neueStammdaten = new Weit
                                     {
                                         weit_mandant = _ServerParameter.Mandant,
                                         weit_bez = string.Empty,
                                         weit_weite = _ErstelleNeuesKennzeichen(),
                                         weit_editor = _ServerParameter.Editor,
                                         weit_editdat = DatumsBereitsteller.Jetzt(),
                                         Status = ElementStatus.Neu
                                     };
            return neueStammdaten;
        }
    }
}
