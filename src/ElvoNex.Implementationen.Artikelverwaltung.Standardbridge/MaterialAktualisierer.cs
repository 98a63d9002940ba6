/*
 * Adapts the generic Brie master-data updater to material records (Matr). It does this by binding
 * the base class's number and description properties to the matr_* columns of the record and the
 * brie_matr_* columns of the import row. New materials get a generated code of at most three
 * characters and an empty description.
 */
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class MaterialAktualisierer : BrieStammdatenAktualisiererBasis<Matr, IMatrService>
    {
        /// <summary>
        /// _Abbildung is the Matr record being handled and _Brie the current import row; these four
        /// properties are the only link between them and the base class.
        /// </summary>
        protected override string _AbbNr
        {
            get { return _Abbildung.matr_matr; }
            set { _Abbildung.matr_matr = value; }
        }

        protected override string _AbbBez
        {
            get { return _Abbildung.matr_bez; }
            set { _Abbildung.matr_bez = value; }
        }

        protected override string _BrieNr
        {
            get { return _Brie.brie_matr_matr; }
            set { _Brie.brie_matr_matr = value; }
        }

        protected override string _BrieBez
        {
            get { return _Brie.brie_matr_bez; }
            set { _Brie.brie_matr_bez = value; }
        }

        public MaterialAktualisierer()
            : this(new MatrImplementation())
        {
        }

        public MaterialAktualisierer(IMatrService service)
            : base(service)
        {
            // The code-length limit is read by the base class.
            _MaxKennzeichenLaenge = 3;
            // Only rows with a material number or a material description are handled; rows with
            // both empty are skipped.
            _FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_matr_matr) || !string.IsNullOrEmpty(x.brie_matr_bez);
        }

        protected override Matr _ErstelleNeueAbbildung()
        {
            // Only the code is filled in; the description starts empty, and the creation time
            // comes from DatumsBereitsteller.
            var neueStammdaten = new Matr
                                     {
                                         matr_mandant = _ServerParameter.Mandant,
                                         matr_bez = string.Empty,
                                         matr_matr = _ErstelleNeuesKennzeichen(),
                                         matr_editor = _ServerParameter.Editor,
                                         matr_editdat = DatumsBereitsteller.Jetzt(),
                                         Status = ElementStatus.Neu
                                     };
            return neueStammdaten;
        }
    }
}
