/*
 * Each concrete class handles one column of artikel.Ausfuehrung. Feldname returns the column name,
 * and _Uebernehme writes to that column whatever the base helper _UebernehmeGeaenderten returns
 * for the current value and the value from MasArtikelUebersicht. It then marks the status. The
 * abstract middle class fixes that status change to Ausfuehrung.Status, so every subclass touches
 * only Ausfuehrung. In every class the name returned by Feldname equals the property written,
 * which a new class for another column should keep.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.aaus
{
    using global::GlobaleDefinitionen;

    /// <summary>
    /// Sets Ausfuehrung.Status from the base overload that maps an old status to a changed one,
    /// instead of touching the article's own status.
    /// </summary>
    public abstract class ArtikelMerkmaleUebernahmeAaus : ArtikelMerkmaleUebernahme
    {
        protected override void _SetzeStatusAufVeraendert(Artikel artikel) 
        {
            artikel.Ausfuehrung.Status = _SetzeStatusAufVeraendert(artikel.Ausfuehrung.Status);
        }
    }

    public class ArtikelMerkmaleUebernahmeAbsatz : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_absa";
        }

        /// <summary>
        /// The status call runs after every take-over, whatever _UebernehmeGeaenderten returned, so
        /// the Ausfuehrung is marked even if the value stays the same.
        /// </summary>
        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_absa = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_absa, masArtikelUebersicht.aaus_absa);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_abschlag. The current value goes first to _UebernehmeGeaenderten and the
    /// overview value second, as in every class here.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeAbschlag : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_abschlag";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_abschlag = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_abschlag, masArtikelUebersicht.aaus_abschlag);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_bild_name, the only column here whose name has two underscore-separated parts
    /// after the prefix.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeBildname : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_bild_name";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_bild_name = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_bild_name, masArtikelUebersicht.aaus_bild_name);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_eigenschaft1. Its twin below handles aaus_eigenschaft2, and the two must not
    /// swap property names.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeEigenschaft1 : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_eigenschaft1";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_eigenschaft1 = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_eigenschaft1, masArtikelUebersicht.aaus_eigenschaft1);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_eigenschaft2, reading the overview field of the same name.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeEigenschaft2 : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_eigenschaft2";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_eigenschaft2 = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_eigenschaft2, masArtikelUebersicht.aaus_eigenschaft2);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_farbe. Both the value and the status are written on the same Ausfuehrung
    /// object.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeFarbe : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_farbe";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_farbe = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_farbe, masArtikelUebersicht.aaus_farbe);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_form. The value is assigned before the status is changed.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeForm : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_form";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_form = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_form, masArtikelUebersicht.aaus_form);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_futter, copying from the overview field of the same name.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeFutter : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_futter";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_futter = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_futter, masArtikelUebersicht.aaus_futter);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_katalognr. The Feldname string must match the property exactly, abbreviation
    /// included.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKatalognummer : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_katalognr";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_katalognr = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_katalognr, masArtikelUebersicht.aaus_katalognr);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_lagernum, whose short form must be kept in Feldname as well.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeLagernummer : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_lagernum";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_lagernum = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_lagernum, masArtikelUebersicht.aaus_lagernum);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_lagerplatz, read from and written to the same-named members.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeLagerplatz : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_lagerplatz";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_lagerplatz = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_lagerplatz, masArtikelUebersicht.aaus_lagerplatz);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_lianr, keeping the lower-case property name as it stands.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeLiAnr : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_lianr";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_lianr = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_lianr, masArtikelUebersicht.aaus_lianr);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_matr, using the short property name in both Feldname and the assignment.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeMaterial : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_matr";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_matr = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_matr, masArtikelUebersicht.aaus_matr);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_max_index. It mirrors the min_index class below and writes only its own column.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeMaxIndex : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_max_index";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_max_index = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_max_index, masArtikelUebersicht.aaus_max_index);
            _SetzeStatusAufVeraendert(artikel);
        }
    }

    /// <summary>
    /// Handles aaus_min_index. Together with the max_index class it gives one handler per index
    /// bound.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeMinIndex : ArtikelMerkmaleUebernahmeAaus
    {
        public override string Feldname()
        {
            return "aaus_min_index";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Ausfuehrung.aaus_min_index = _UebernehmeGeaenderten(artikel.Ausfuehrung.aaus_min_index, masArtikelUebersicht.aaus_min_index);
            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
