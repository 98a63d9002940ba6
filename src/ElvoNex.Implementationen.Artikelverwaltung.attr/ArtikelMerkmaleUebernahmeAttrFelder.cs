/*
 * Pairs each article attribute with one small transfer step. Every class here derives from
 * ArtikelMerkmaleUebernahmeAttr and names its attribute column through Feldname. In
 * _UebernehmeAttr, each class writes into artikel.Attribute whatever _UebernehmeGeaenderten
 * returns for the article's current value and the matching MasArtikelUebersicht value. In every
 * class the Feldname string equals the name of the property it writes. Thirteen classes pass the
 * overview value's Wert member; the rest pass the overview property as it is. None declares fields
 * of its own.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.attr
{
    /// <summary>
    /// Handles attr_geschlecht. The article's current value goes first and the overview's
    /// attr_geschlecht second, and the returned value replaces the article's field.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeGeschlecht : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_geschlecht";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_geschlecht = _UebernehmeGeaenderten(artikel.Attribute.attr_geschlecht, masArtikelUebersicht.attr_geschlecht);
        }
    }

    /// <summary>
    /// For attr_grosshandel the overview supplies a wrapper, so its Wert is what reaches
    /// _UebernehmeGeaenderten next to the article's current value.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeGrosshandel : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_grosshandel";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_grosshandel = _UebernehmeGeaenderten(artikel.Attribute.attr_grosshandel, masArtikelUebersicht.attr_grosshandel.Wert);
        }
    }

    /// <summary>
    /// Handles attr_herst_artnr. The overview property is passed directly, with no Wert unwrapping,
    /// and the result overwrites the article's attr_herst_artnr.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeHerstArtNr : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_herst_artnr";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_herst_artnr = _UebernehmeGeaenderten(artikel.Attribute.attr_herst_artnr, masArtikelUebersicht.attr_herst_artnr);
        }
    }

    /// <summary>
    /// Handles attr_katalog_bez the same direct way. Feldname and the written property must keep
    /// the same name, as they do in every class of this file.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKatalogBez : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_katalog_bez";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_katalog_bez = _UebernehmeGeaenderten(artikel.Attribute.attr_katalog_bez, masArtikelUebersicht.attr_katalog_bez);
        }
    }

    /// <summary>
    /// For attr_kein_etikett the overview value is unwrapped through Wert before the call, so the
    /// article field and Wert must share a type the helper accepts.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeinEtikett : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_kein_etikett";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_kein_etikett = _UebernehmeGeaenderten(artikel.Attribute.attr_kein_etikett, masArtikelUebersicht.attr_kein_etikett.Wert);
        }
    }

    /// <summary>
    /// Handles attr_key_anla. The current article value and the overview's attr_key_anla go in, and
    /// the article keeps whatever the helper returns.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyAnla : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_anla";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_anla = _UebernehmeGeaenderten(artikel.Attribute.attr_key_anla, masArtikelUebersicht.attr_key_anla);
        }
    }

    /// <summary>
    /// Handles attr_key_brei with the overview property passed directly. The Feldname string here
    /// is exactly the property name attr_key_brei.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyBrei : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_brei";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_brei = _UebernehmeGeaenderten(artikel.Attribute.attr_key_brei, masArtikelUebersicht.attr_key_brei);
        }
    }

    /// <summary>
    /// Handles attr_key_einl. Argument order matters: the article's value is first and the
    /// overview's value second, as in all classes here.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyEinl : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_einl";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_einl = _UebernehmeGeaenderten(artikel.Attribute.attr_key_einl, masArtikelUebersicht.attr_key_einl);
        }
    }

    /// <summary>
    /// Handles attr_key_hoch. The assignment always writes back, even when the helper hands the
    /// article's own value back.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyHoch : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_hoch";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_hoch = _UebernehmeGeaenderten(artikel.Attribute.attr_key_hoch, masArtikelUebersicht.attr_key_hoch);
        }
    }

    /// <summary>
    /// Handles attr_key_kond directly from the overview property of the same name; no Wert member
    /// is read.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyKond : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_kond";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_kond = _UebernehmeGeaenderten(artikel.Attribute.attr_key_kond, masArtikelUebersicht.attr_key_kond);
        }
    }

    /// <summary>
    /// Handles attr_key_naen. Feldname returns the same text as the property name, so renaming one
    /// means renaming the other.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyNaen : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_naen";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_naen = _UebernehmeGeaenderten(artikel.Attribute.attr_key_naen, masArtikelUebersicht.attr_key_naen);
        }
    }

    /// <summary>
    /// Handles attr_key_nama. It reads the overview's attr_key_nama and writes the helper's result
    /// into the article's attr_key_nama.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyNama : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_nama";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_nama = _UebernehmeGeaenderten(artikel.Attribute.attr_key_nama, masArtikelUebersicht.attr_key_nama);
        }
    }

    /// <summary>
    /// Handles attr_key_napl, passing the overview property straight through alongside the
    /// article's current attr_key_napl.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyNapl : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_napl";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_napl = _UebernehmeGeaenderten(artikel.Attribute.attr_key_napl, masArtikelUebersicht.attr_key_napl);
        }
    }

    /// <summary>
    /// Handles attr_key_napr. Like its key_ neighbours, it reads the overview value without a Wert
    /// step.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyNapr : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_napr";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_napr = _UebernehmeGeaenderten(artikel.Attribute.attr_key_napr, masArtikelUebersicht.attr_key_napr);
        }
    }

    /// <summary>
    /// Handles attr_key_nave. The article's field is both the first argument and the target of the
    /// assignment.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyNave : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_nave";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_nave = _UebernehmeGeaenderten(artikel.Attribute.attr_key_nave, masArtikelUebersicht.attr_key_nave);
        }
    }

    /// <summary>
    /// Handles attr_key_okat. The class name is written KeyOKat, but Feldname and the property both
    /// use lower-case attr_key_okat.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyOKat : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_okat";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_okat = _UebernehmeGeaenderten(artikel.Attribute.attr_key_okat, masArtikelUebersicht.attr_key_okat);
        }
    }

    /// <summary>
    /// Handles attr_key_omat. The class is named KeyOMat, while Feldname matches the property
    /// spelling attr_key_omat.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyOMat : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_omat";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_omat = _UebernehmeGeaenderten(artikel.Attribute.attr_key_omat, masArtikelUebersicht.attr_key_omat);
        }
    }

    /// <summary>
    /// Handles attr_key_ofar, with the overview's attr_key_ofar passed directly as the second
    /// argument.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyOfar : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_ofar";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_ofar = _UebernehmeGeaenderten(artikel.Attribute.attr_key_ofar, masArtikelUebersicht.attr_key_ofar);
        }
    }

    /// <summary>
    /// Handles attr_key_serv. Current value and overview value go into the helper, and the result
    /// is stored back on the article.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyServ : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_serv";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_serv = _UebernehmeGeaenderten(artikel.Attribute.attr_key_serv, masArtikelUebersicht.attr_key_serv);
        }
    }

    /// <summary>
    /// Handles attr_key_stkz, reading the overview property of the same name without unwrapping.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyStkz : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_stkz";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_stkz = _UebernehmeGeaenderten(artikel.Attribute.attr_key_stkz, masArtikelUebersicht.attr_key_stkz);
        }
    }

    /// <summary>
    /// Handles attr_key_tief. The result of _UebernehmeGeaenderten replaces the article's
    /// attr_key_tief.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyTief : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_tief";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_tief = _UebernehmeGeaenderten(artikel.Attribute.attr_key_tief, masArtikelUebersicht.attr_key_tief);
        }
    }

    /// <summary>
    /// Handles attr_key_vart, passing the overview's attr_key_vart directly next to the article's
    /// current value.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyVart : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_vart";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_vart = _UebernehmeGeaenderten(artikel.Attribute.attr_key_vart, masArtikelUebersicht.attr_key_vart);
        }
    }

    /// <summary>
    /// Handles attr_key_wass, the last of the attr_key_ classes. It takes the same direct path as
    /// the others in that group.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeKeyWass : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_key_wass";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_key_wass = _UebernehmeGeaenderten(artikel.Attribute.attr_key_wass, masArtikelUebersicht.attr_key_wass);
        }
    }

    /// <summary>
    /// Handles attr_lief_artnr. The overview property is passed as it is, and the helper's result
    /// is written into artikel.Attribute.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeLiefArtNr : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_lief_artnr";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_lief_artnr = _UebernehmeGeaenderten(artikel.Attribute.attr_lief_artnr, masArtikelUebersicht.attr_lief_artnr);
        }
    }

    /// <summary>
    /// Handles attr_lieferzeit directly from the overview property of the same name.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeLieferzeit : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_lieferzeit";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_lieferzeit = _UebernehmeGeaenderten(artikel.Attribute.attr_lieferzeit, masArtikelUebersicht.attr_lieferzeit);
        }
    }

    /// <summary>
    /// Handles attr_matr_bez. It is paired with the attr_matr_id class below, and each of the two
    /// handles only its own field.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeMatrBez : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_matr_bez";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_matr_bez = _UebernehmeGeaenderten(artikel.Attribute.attr_matr_bez, masArtikelUebersicht.attr_matr_bez);
        }
    }

    /// <summary>
    /// Handles attr_matr_id directly. It is independent of attr_matr_bez, since nothing here keeps
    /// the two in step.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeMatrId : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_matr_id";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_matr_id = _UebernehmeGeaenderten(artikel.Attribute.attr_matr_id, masArtikelUebersicht.attr_matr_id);
        }
    }

    /// <summary>
    /// Handles attr_noei_eigenschaft. The article's current value and the overview's value go into
    /// the helper, and its result is stored.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeNoeiEigenschaft : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_noei_eigenschaft";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_noei_eigenschaft = _UebernehmeGeaenderten(artikel.Attribute.attr_noei_eigenschaft, masArtikelUebersicht.attr_noei_eigenschaft);
        }
    }

    /// <summary>
    /// For attr_nos_faehig the overview holds a wrapper; its Wert is passed, not the wrapper
    /// itself.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeNosFaehig : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_nos_faehig";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_nos_faehig = _UebernehmeGeaenderten(artikel.Attribute.attr_nos_faehig, masArtikelUebersicht.attr_nos_faehig.Wert);
        }
    }

    /// <summary>
    /// Handles attr_oeas with the overview property passed directly and the result written back to
    /// the article.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeOeas : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_oeas";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_oeas = _UebernehmeGeaenderten(artikel.Attribute.attr_oeas, masArtikelUebersicht.attr_oeas);
        }
    }

    /// <summary>
    /// Handles attr_ofedas. It reads the overview's attr_ofedas as it is and stores the helper's
    /// result.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeOfedas : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_ofedas";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_ofedas = _UebernehmeGeaenderten(artikel.Attribute.attr_ofedas, masArtikelUebersicht.attr_ofedas);
        }
    }

    /// <summary>
    /// For attr_oss the overview value is unwrapped through Wert before it reaches
    /// _UebernehmeGeaenderten.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeOss : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_oss";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_oss = _UebernehmeGeaenderten(artikel.Attribute.attr_oss, masArtikelUebersicht.attr_oss.Wert);
        }
    }

    /// <summary>
    /// For attr_prospekt the overview's Wert is passed, and the article's attr_prospekt takes the
    /// returned value.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeProspekt : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_prospekt";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_prospekt = _UebernehmeGeaenderten(artikel.Attribute.attr_prospekt, masArtikelUebersicht.attr_prospekt.Wert);
        }
    }

    /// <summary>
    /// For attr_schopfair24 the overview supplies a wrapper whose Wert is handed over with the
    /// article's current value.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeSchopfair24 : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_schopfair24";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_schopfair24 = _UebernehmeGeaenderten(artikel.Attribute.attr_schopfair24, masArtikelUebersicht.attr_schopfair24.Wert);
        }
    }

    /// <summary>
    /// Feldname returns attr_sortiert, which matches the property written rather than the class
    /// name Sortierung. The overview value is unwrapped through Wert.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeSortierung : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_sortiert";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_sortiert = _UebernehmeGeaenderten(artikel.Attribute.attr_sortiert, masArtikelUebersicht.attr_sortiert.Wert);
        }
    }

    /// <summary>
    /// For attr_tls the overview's Wert goes into the helper, and its result replaces the article's
    /// attr_tls.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeTls : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_tls";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_tls = _UebernehmeGeaenderten(artikel.Attribute.attr_tls, masArtikelUebersicht.attr_tls.Wert);
        }
    }

    /// <summary>
    /// Handles attr_vland directly. The class name is written VLand, while Feldname uses the
    /// property's spelling.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeVLand : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_vland";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_vland = _UebernehmeGeaenderten(artikel.Attribute.attr_vland, masArtikelUebersicht.attr_vland);
        }
    }

    /// <summary>
    /// Handles attr_vedes_lieferantenanr, passing the overview property of the same name without a
    /// Wert step.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeVedesLieferantenAnr : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_vedes_lieferantenanr";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_vedes_lieferantenanr = _UebernehmeGeaenderten(artikel.Attribute.attr_vedes_lieferantenanr, masArtikelUebersicht.attr_vedes_lieferantenanr);
        }
    }

    /// <summary>
    /// Handles attr_verschluss. The current article value goes first and the overview value second,
    /// and the result is stored.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeVerschluss : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_verschluss";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_verschluss = _UebernehmeGeaenderten(artikel.Attribute.attr_verschluss, masArtikelUebersicht.attr_verschluss);
        }
    }

    /// <summary>
    /// Handles attr_vertriebsstatus directly from the overview property and writes the helper's
    /// result back.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeVertriebsstatus : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_vertriebsstatus";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_vertriebsstatus = _UebernehmeGeaenderten(artikel.Attribute.attr_vertriebsstatus, masArtikelUebersicht.attr_vertriebsstatus);
        }
    }

    /// <summary>
    /// For attr_wasserdicht the overview value is a wrapper, and only its Wert is passed on.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeWasserdicht : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_wasserdicht";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_wasserdicht = _UebernehmeGeaenderten(artikel.Attribute.attr_wasserdicht, masArtikelUebersicht.attr_wasserdicht.Wert);
        }
    }

    /// <summary>
    /// For attr_wechselfussbett the overview's Wert goes in, and the article's attr_wechselfussbett
    /// takes the returned value.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeWechselfussbett : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_wechselfussbett";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_wechselfussbett = _UebernehmeGeaenderten(artikel.Attribute.attr_wechselfussbett, masArtikelUebersicht.attr_wechselfussbett.Wert);
        }
    }

    /// <summary>
    /// Handles attr_weite_bez directly. It sits beside attr_weite_id, but each class touches only
    /// its own field.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeWeiteBez : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_weite_bez";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_weite_bez = _UebernehmeGeaenderten(artikel.Attribute.attr_weite_bez, masArtikelUebersicht.attr_weite_bez);
        }
    }

    /// <summary>
    /// Handles attr_weite_id from the overview property of the same name, with no Wert unwrapping.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeWeiteId : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_weite_id";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_weite_id = _UebernehmeGeaenderten(artikel.Attribute.attr_weite_id, masArtikelUebersicht.attr_weite_id);
        }
    }

    /// <summary>
    /// For attr_werbeartikel the overview's Wert is passed next to the article's current value, and
    /// the result is stored.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeWerbeartikel : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_werbeartikel";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_werbeartikel = _UebernehmeGeaenderten(artikel.Attribute.attr_werbeartikel, masArtikelUebersicht.attr_werbeartikel.Wert);
        }
    }

    /// <summary>
    /// Handles attr_werbemittel directly, unlike attr_werbeartikel above, which goes through Wert.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeWerbemittel : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_werbemittel";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_werbemittel = _UebernehmeGeaenderten(artikel.Attribute.attr_werbemittel, masArtikelUebersicht.attr_werbemittel);
        }
    }

    /// <summary>
    /// Feldname returns attr_wwsident, the property name, even though the class is named WwsIdend.
    /// The overview value is passed directly.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeWwsIdend : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_wwsident";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_wwsident = _UebernehmeGeaenderten(artikel.Attribute.attr_wwsident, masArtikelUebersicht.attr_wwsident);
        }
    }

    /// <summary>
    /// For attr_zugabe the overview's Wert is handed to the helper, and its result replaces the
    /// article's attr_zugabe.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeZugabe : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_zugabe";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_zugabe = _UebernehmeGeaenderten(artikel.Attribute.attr_zugabe, masArtikelUebersicht.attr_zugabe.Wert);
        }
    }

    /// <summary>
    /// For attr_zugabefaehig the overview value is also unwrapped through Wert. Its Feldname
    /// matches the property spelling, not the class name ZugabeFaehig.
    /// </summary>
    public class ArtikelMerkmaleUebernahmeZugabeFaehig : ArtikelMerkmaleUebernahmeAttr
    {
        public override string Feldname()
        {
            return "attr_zugabefaehig";
        }

        protected override void _UebernehmeAttr(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Attribute.attr_zugabefaehig = _UebernehmeGeaenderten(artikel.Attribute.attr_zugabefaehig, masArtikelUebersicht.attr_zugabefaehig.Wert);
        }
    }
}
