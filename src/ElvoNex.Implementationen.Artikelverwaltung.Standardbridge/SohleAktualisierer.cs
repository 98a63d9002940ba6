/*
 * Adapts the generic Brie master-data updater to sole records (Sohl). It binds the base class's
 * number and description properties to the sohl_* columns of the record and the brie_sohl_*
 * columns of the import row. New soles get a generated code of at most three characters and an
 * empty description.
 */
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class SohleAktualisierer : BrieStammdatenAktualisiererBasis<Sohl, ISohlService>
    {
        /// <summary>
        /// _Abbildung is the Sohl record being handled and _Brie the current import row.
        /// </summary>
        protected override string _AbbNr
        {
            get { return _Abbildung.sohl_sohle; }
            set { _Abbildung.sohl_sohle = value; }
        }

        protected override string _AbbBez
        {
            get { return _Abbildung.sohl_bez; }
            set { _Abbildung.sohl_bez = value; }
        }

        protected override string _BrieNr
        {
            get { return _Brie.brie_sohl_sohle; }
            set { _Brie.brie_sohl_sohle = value; }
        }

        protected override string _BrieBez
        {
            get { return _Brie.brie_sohl_bez; }
            set { _Brie.brie_sohl_bez = value; }
        }

        public SohleAktualisierer()
            : this(new SohlImplementation())
        {
        }

        public SohleAktualisierer(ISohlService service)
            : base(service)
        {
            // The code-length limit is read by the base class.
            _MaxKennzeichenLaenge = 3;
            // Rows with neither a sole number nor a sole description are skipped.
            _FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_sohl_sohle) || !string.IsNullOrEmpty(x.brie_sohl_bez);
        }

        protected override Sohl _ErstelleNeueAbbildung()
        {
            // Only the code is filled in; the description starts empty, and the creation time
            // comes from DatumsBereitsteller.
            var neueStammdaten = new Sohl
                                     {
                                         sohl_mandant = _ServerParameter.Mandant,
                                         sohl_bez = string.Empty,
                                         sohl_sohle = _ErstelleNeuesKennzeichen(),
                                         sohl_editor = _ServerParameter.Editor,
                                         sohl_editdat = DatumsBereitsteller.Jetzt(),
                                         Status = ElementStatus.Neu
                                     };
            return neueStammdaten;
        }
    }
}
