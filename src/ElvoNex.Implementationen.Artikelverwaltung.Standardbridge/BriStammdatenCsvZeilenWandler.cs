/*
 * Turns one parsed CSV row of article master data into a Brie record. A row that already carries a
 * parse error, or that throws while converting, becomes a minimal Brie with only the original
 * line, the message and a failed import status. Otherwise each text is trimmed and cut to its
 * column width, numbers are read with comma decimals, and flags are read from "1" or "true".
 * Instance fields collect which fields were cut in the current row. They are reset at the start of
 * each row and turned into an appended message at its end, and a cut key field marks the row as
 * failed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class BriStammdatenCsvZeilenWandler : CsvWandlerBasis<BriStammdatenCsvZeile, Brie>, IBriStammdatenCsvZeilenWandler
    {
        /// <summary>
        /// Filled with the comma-separated names of every field cut in the current row.
        /// </summary>
        private const string _TexteWurdenAbgeschnitten = "Folgende Texte waren zu lang und wurden abgeschnitten: {0}.";

        /// <summary>
        /// Used by every decimal parse: comma is the decimal separator and dot the group separator,
        /// so "1.234,56" reads as 1234.56. Because it is a public field, replacing it changes how
        /// all prices and percentages are read.
        /// </summary>
        public NumberFormatInfo NumberFormatInfo = new NumberFormatInfo
        {
            NumberDecimalSeparator = ",",
            NumberGroupSeparator = "."
        };
        
        /// <summary>
        /// Field names whose truncation fails the whole row; compared case-sensitively with the
        /// names passed to _KuerzeText.
        /// </summary>
        private readonly IList<string> _Schluesselfelder;
        /// <summary>
        /// Names of the fields cut in the current row, in conversion order; recreated for each row.
        /// </summary>
        private IList<string> _Feldnamen;
        private bool _TexteGekuerzt;
        /// <summary>
        /// Once any key field of the row was cut, stays true even if later cut fields are not key
        /// fields.
        /// </summary>
        private bool _TexteVonSchluesselfeldernGekuerzt;

        public BriStammdatenCsvZeilenWandler()
        {
            _Schluesselfelder = new List<string>
            {
                "Herstellernummer",
                "HerstellerGln",
                "ArtikelNr",
                "HerstellerArtikelNr",
                "VedesArtikelNr",
                "Groessengang",
                "Warengruppe",
                "Eingabegroesse",
                "Druckgroesse",
                "HerstellerGtin",
                "WeiteNr",
                "ErlebnisNr",
                "AbsatzNr",
                "SohleNr",
                "FormNr",
                "FutterNr",
                "MaterialNr",
                "FarbeNr",
                "HandelsmarkeNr",
                "SortimentskennzeichenNr",
                "KonditionengruppeNr"
            };
        }

        /// <summary>
        /// Replaces the default key field list; with an empty list, truncation only adds a message
        /// and never changes the import status.
        /// </summary>
        public BriStammdatenCsvZeilenWandler(IList<string> schluesselfelder)
        {
            _Schluesselfelder = schluesselfelder;
        }

        /// <summary>
        /// Any exception, including the one for a null row, becomes an error record instead of
        /// propagating. For a null row an empty row object is used, so the error record's original
        /// line is null.
        /// </summary>
        protected override Brie _Wandle(BriStammdatenCsvZeile export)
        {
            try
            {
                if (export == null)
                {
                    throw new ArgumentNullException("export");
                }

                return _WandleStammdaten(export);
            }
            catch (Exception ex)
            {
                if (export == null)
                {
                    export = new BriStammdatenCsvZeile();
                }
                return _ErstelleAbbildungMitFehler(export.Originalzeile, ex.Message);
            }
        }

        private Brie _WandleStammdaten(BriStammdatenCsvZeile export)
        {
            // Must run first: the truncation flags and field list are instance state and would
            // otherwise carry over from the previous row.
            _SetzeFelderZurueck();

            // Rows the CSV parser already flagged skip conversion and keep only their original
            // line and error.
            if (!string.IsNullOrEmpty(export.Fehler))
            {
                return _ErstelleAbbildungMitFehler(export.Originalzeile, export.Fehler);
            }

            // Text fields go through _KuerzeText with their column width and the name used in
            // messages. Numbers go through the parse helpers, which give null for empty or
            // unreadable text, except EkBrutto, which falls back to 0. Shoptext, Bemerkungsfeld
            // and the original line are copied uncut. Rows with an error returned above, so Fehler
            // is null or empty here: the message starts empty and the status is
            // NichtInBearbeitung.
            var stammdaten = new Brie
            {
                brie_hersteller_nr = _ErmittleDecimalAus(_KuerzeText("Herstellernummer", export.Herstellernummer, 6)),
                brie_hersteller_bez = _KuerzeText("Herstellerbezeichnung", export.Herstellerbezeichnung, 50),
                brie_hersteller_gln = _KuerzeText("HerstellerGln", export.HerstellerGln, 14),
                brie_anr = _KuerzeText("ArtikelNr", export.ArtikelNr, 16),
                brie_hersteller_anr = _KuerzeText("HerstellerArtikelNr", export.HerstellerArtikelNr, 50),
                brie_vedes_anr = _KuerzeText("VedesArtikelNr", export.VedesArtikelNr, 50),
                brie_modell = _KuerzeText("Modell", export.Modell, 30),
                brie_gg = _KuerzeText("Groessengang", export.Groessengang, 7),
                brie_ek_brutto = _ErmittleDecimalAus(export.EkBrutto) ?? 0m,
                brie_ek_netto = _ErmittleDecimalAus(export.EkNetto),
                brie_vk_soll = _ErmittleDecimalAus(export.VkSoll),
                brie_vk_redu = _ErmittleDecimalAus(export.VkRedu),
                brie_uvp = _ErmittleDecimalAus(export.Uvp),
                brie_mwst_proz = _ErmittleDecimalAus(export.MwStSatz),
                brie_warengrp = _KuerzeText("Warengruppe", export.Warengruppe, 6),
                brie_bildname = _KuerzeText("Bildname", export.Bildname, 20),
                brie_matchcode = _ErmittleIntAus(export.IdentNr),
                brie_groesse = _KuerzeText("Eingabegroesse", export.Eingabegroesse, 4),
                brie_grps_druck = _KuerzeText("Druckgroesse", export.Druckgroesse, 7),
                brie_grps_int_pos = _ErmittleIntAus(export.GroesseReihenfolge),
                brie_hersteller_gtin = _KuerzeText("HerstellerGtin", export.HerstellerGtin, 14),
                brie_etikettenbarcode = _KuerzeText("EtikettenBarcode", export.EtikettenBarcode, 50),
                brie_filiale = _ErmittleIntAus(export.Filiale),
                brie_bestand = _ErmittleIntAus(export.Bestand),
                brie_weit_weite = _KuerzeText("WeiteNr", export.WeiteNr, 4),
                brie_weit_bez = _KuerzeText("WeiteBezeichnung", export.WeiteBezeichnung, 25),
                brie_erle_erlebnis = _KuerzeText("ErlebnisNr", export.ErlebnisNr, 3),
                brie_erle_bez = _KuerzeText("ErlebnisBez", export.ErlebnisBez, 25),
                brie_absa_absa = _KuerzeText("AbsatzNr", export.AbsatzNr, 3),
                brie_absa_bez = _KuerzeText("AbsatzBez", export.AbsatzBez, 25),
                brie_form_form = _KuerzeText("FormNr", export.FormNr, 3),
                brie_form_bez = _KuerzeText("FormBez", export.FormBez, 25),
                brie_sohl_sohle = _KuerzeText("SohleNr", export.SohleNr, 3),
                brie_sohl_bez = _KuerzeText("SohleBez", export.SohleBez, 25),
                brie_futt_futter = _KuerzeText("FutterNr", export.FutterNr, 3),
                brie_futt_bez = _KuerzeText("FutterBez", export.FutterBez, 25),
                brie_matr_matr = _KuerzeText("MaterialNr", export.MaterialNr, 3),
                brie_matr_bez = _KuerzeText("MaterialBez", export.MaterialBez, 25),
                brie_farb_farbe = _KuerzeText("FarbeNr", export.FarbeNr, 3),
                brie_farb_bez = _KuerzeText("FarbeBez", export.FarbeBez, 25),
                brie_saisonname = _KuerzeText("Saisonname", export.Saisonname, 8),
                brie_original_fabbez = _KuerzeText("OriginalFarbbez", export.OriginalFarbbez, 50),
                brie_original_matrbez = _KuerzeText("OriginalMaterialBez", export.OriginalMaterialBez, 50),
                brie_trmk_trademark = _KuerzeText("HandelsmarkeNr", export.HandelsmarkeNr, 4),
                brie_trmk_bez = _KuerzeText("HandelsmarkeBez", export.HandelsmarkeBez, 35),
                brie_stkz_stkz = _KuerzeText("SortimentskennzeichenNr", export.SortimentskennzeichenNr, 6),
                brie_stkz_bez = _KuerzeText("SortimentskennzeichenBez", export.SortimentskennzeichenBez, 25),
                brie_kond_kond = _KuerzeText("KonditionengruppeNr", export.KonditionengruppeNr, 6),
                brie_kond_bez = _KuerzeText("KonditionengruppeBez", export.KonditionengruppeBez, 50),
                brie_festpreis = _ErmittleBoolAus(export.Festpreis),
                brie_kein_etikett = _ErmittleBoolAus(export.KeinEtikett),
                brie_sortiert = _ErmittleBoolAus(export.Sortiert),
                brie_min_bestellwert = _ErmittleDecimalAus(export.Mindestbestellwert),
                brie_min_bestellmenge = _ErmittleIntAus(export.Mindestbestellmenge),
                brie_ek_abwicklung = _KuerzeText("EkAbwicklung", export.EkAbwicklung, 150),
                brie_shoptext = export.Shoptext,
                brie_onlineartikel = _ErmittleBoolAus(export.Onlineartikel),
                brie_etiketten_typ = _KuerzeText("Etikettentyp", export.Etikettentyp, 49),
                brie_werbemittel = _KuerzeText("Werbemittel", export.Werbemittel, 30),
                brie_serv_bez = _KuerzeText("Services", export.Services, 50),
                brie_bemerkung = export.Bemerkungsfeld,
                brie_originalzeile = export.Originalzeile,
                brie_fehlermeldung = export.Fehler ?? string.Empty,
                brie_importstatus = string.IsNullOrEmpty(export.Fehler) ? (byte)ImportStatus.NichtInBearbeitung : (byte)ImportStatus.ErmittelnFehlgeschlagen,
                Status = ElementStatus.Neu
            };
            // Runs after all fields are read, so the message lists every cut field and a key-field
            // cut can still override the status.
            _ErweitereFehlermeldung(stammdaten);
            return stammdaten;
        }

        private void _SetzeFelderZurueck()
        {
            _TexteGekuerzt = false;
            _TexteVonSchluesselfeldernGekuerzt = false;
            _Feldnamen = new List<string>();
        }

        /// <summary>
        /// Null or empty input comes back unchanged. Otherwise the text is trimmed; only if it is
        /// still longer than laenge are the flags and field name recorded before the trimmed text
        /// goes to KuerzeAuf. Example: Herstellernummer " 1234567 " with limit 6 trims to 7
        /// characters, so it marks a key-field cut and adds "Herstellernummer" to the list; " 12345
        /// " simply returns "12345".
        /// </summary>
        private string _KuerzeText(string feldname, string inhalt, int laenge)
        {
            if (string.IsNullOrEmpty(inhalt))
            {
                return inhalt;
            }
            var wert = inhalt.Trim();
            if (wert.Length <= laenge)
            {
                return wert;
            }
            _TexteGekuerzt = true;
            _TexteVonSchluesselfeldernGekuerzt = _SchluesselfelderWurdenGekuerzt(feldname);
            _Feldnamen.Add(feldname);
            return wert.KuerzeAuf(laenge);
        }

        /// <summary>
        /// ORs with the current flag, so one cut key field keeps the row failed for the rest of the
        /// conversion.
        /// </summary>
        private bool _SchluesselfelderWurdenGekuerzt(string feldname)
        {
            return _TexteVonSchluesselfeldernGekuerzt || _Schluesselfelder.Any(x => x.Equals(feldname));
        }

        private void _ErweitereFehlermeldung(Brie stammdaten)
        {
            // A row without cuts keeps its message and status untouched.
            if (!_TexteGekuerzt) return;

            var aktuelleFehlermeldung = stammdaten.brie_fehlermeldung ?? string.Empty;
            var abgeschnitteneFelder = _ErmittleAbgeschnitteneFelder();
            var infotextKuerzungen = string.Format(_TexteWurdenAbgeschnitten, abgeschnitteneFelder);
            // An existing message is kept and the notice appended after a space; with no message
            // the notice stands alone.
            stammdaten.ErgaenzeFehlermeldung(string.IsNullOrEmpty(aktuelleFehlermeldung)
                ? infotextKuerzungen
                : aktuelleFehlermeldung + " " + infotextKuerzungen);
            // Only key-field cuts fail the row; a cut in Modell alone adds the notice but leaves
            // the status as set.
            if (_TexteVonSchluesselfeldernGekuerzt)
            {
                stammdaten.brie_importstatus = (byte)ImportStatus.ErmittelnFehlgeschlagen;
            }
        }

        private string _ErmittleAbgeschnitteneFelder()
        {
            // Joins the names with ", ": cuts in Modell and Bildname give "Modell, Bildname". Only
            // reached when at least one field was cut.
            return _Feldnamen.Aggregate("", (x, name) => !string.IsNullOrEmpty(x) ? (x + ", " + name) : name);
        }

        /// <summary>
        /// Holds no article data, just the line and the reason, with a failed status.
        /// </summary>
        private Brie _ErstelleAbbildungMitFehler(string originalzeile, string fehler)
        {
            return new Brie
            {
                brie_originalzeile = originalzeile,
                brie_fehlermeldung = fehler,
                brie_importstatus = (byte)ImportStatus.ErmittelnFehlgeschlagen,
                Status = ElementStatus.Neu
            };
        }

        private decimal? _ErmittleDecimalAus(string stringWert)
        {
            if (string.IsNullOrEmpty(stringWert))
            {
                return null;
            }
            decimal wert;
            // Unreadable text gives null rather than throwing; NumberStyles.Any also accepts
            // signs, surrounding whitespace and parentheses.
            return decimal.TryParse(stringWert, NumberStyles.Any, NumberFormatInfo, out wert) ? wert : (decimal?)null;
        }

        private bool _ErmittleBoolAus(string stringWert)
        {
            if (string.IsNullOrEmpty(stringWert))
            {
                return false;
            }
            // Only "1" or "true" in any letter case count as true; "0", "ja", null or empty give
            // false.
            return stringWert.Equals("1") || stringWert.ToUpper().Equals("TRUE");
        }
    }
}
