/*
 * Turns one Brie record into one semicolon-separated CSV line with exactly 62 fields. The
 * constructor runs once. It sets a comma-decimal number format and builds a format string of 62
 * numbered placeholders. ErstelleZeileAus then fills those placeholders in a fixed order, using
 * the inherited _Formatiere helper that matches each field's type. Only a value's position ties it
 * to its column, so this order must match the heading order that BriedatenExportSchreiber writes.
 */
using System.Globalization;
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen;
using ElvoNex.Resourcen;

namespace ElvoNex.Datenzugriff {
    public class BriedatenExportSatzErsteller : CsvExportSatzErstellerBasis<Brie> {
        /// <summary>
        /// Composite format string "{0};{1};…;{61}", built once in the constructor and reused for
        /// every row.
        /// </summary>
        private readonly string _CsvFormat;

        public BriedatenExportSatzErsteller() {
            // Sets the inherited number format to comma as decimal separator and dot as group
            // separator.
            _NumberFormat = new NumberFormatInfo {
                NumberDecimalSeparator = ",",
                NumberGroupSeparator = "."
            };

            // The loop appends "{i};" for i = 0 to 61. For three fields it would produce
            // "{0};{1};{2};", and the Trim call then removes the trailing semicolon. The count 62
            // must equal the number of arguments passed in ErstelleZeileAus. If there are fewer
            // arguments, string.Format throws a FormatException. If there are more, the extra
            // values are silently dropped.
            _CsvFormat = "";
            for (var i = 0; i < 62; i++) {
                _CsvFormat += "{" + i + "};";
            }
            _CsvFormat = _CsvFormat.Trim(';');
        }

        public override string ErstelleZeileAus(Brie exportCsv) {
            // A null record is replaced by a default-constructed Brie, so the caller still gets a
            // line with all 62 positions instead of an exception.
            if (exportCsv == null) {
                exportCsv = new Brie();
            }

            // The nullable manufacturer number is cast to int before interpolation, so it is
            // written with no decimal part. A missing value becomes an empty string and passes
            // through the same string formatter as the other text fields.
            var herstellernummer = exportCsv.brie_hersteller_nr != null
                ? $"{(int) exportCsv.brie_hersteller_nr.Value}"
                : string.Empty;

            // The 62 arguments below map one to one onto placeholders {0} to {61}. Inserting,
            // removing or reordering a field here shifts every later column unless the heading
            // list in BriedatenExportSchreiber and the loop bound of 62 are changed to match.
            return string.Format(_CsvFormat,
                _FormatiereString(herstellernummer),
                _FormatiereString(exportCsv.brie_hersteller_bez),
                _FormatiereString(exportCsv.brie_hersteller_gln),
                _FormatiereString(exportCsv.brie_anr),
                _FormatiereString(exportCsv.brie_hersteller_anr),
                _FormatiereString(exportCsv.brie_selviro_anr),
                _FormatiereString(exportCsv.brie_modell),
                _FormatiereString(exportCsv.brie_gg),
                _FormatiereDecimalAsString(exportCsv.brie_ek_brutto),
                _FormatiereDecimalAsString(exportCsv.brie_ek_netto),
                _FormatiereDecimalAsString(exportCsv.brie_vk_soll),
                _FormatiereDecimalAsString(exportCsv.brie_vk_redu),
                _FormatiereDecimalAsString(exportCsv.brie_uvp),
                _FormatiereDecimalAsString(exportCsv.brie_mwst_proz),
                _FormatiereString(exportCsv.brie_warengrp),
                _FormatiereString(exportCsv.brie_bildname),
                _FormatiereIntAsString(exportCsv.brie_matchcode),
                _FormatiereString(exportCsv.brie_groesse),
                _FormatiereString(exportCsv.brie_grps_druck),
                _FormatiereIntAsString(exportCsv.brie_grps_int_pos),
                _FormatiereString(exportCsv.brie_hersteller_gtin),
                _FormatiereString(exportCsv.brie_etikettenbarcode),
                _FormatiereDecimalAsString(exportCsv.brie_filiale),
                _FormatiereDecimalAsString(exportCsv.brie_bestand),
                _FormatiereString(exportCsv.brie_weit_weite),
                _FormatiereString(exportCsv.brie_weit_bez),
                _FormatiereString(exportCsv.brie_erle_erlebnis),
                _FormatiereString(exportCsv.brie_erle_bez),
                _FormatiereString(exportCsv.brie_absa_absa),
                _FormatiereString(exportCsv.brie_absa_bez),
                _FormatiereString(exportCsv.brie_form_form),
                _FormatiereString(exportCsv.brie_form_bez),
                _FormatiereString(exportCsv.brie_sohl_sohle),
                _FormatiereString(exportCsv.brie_sohl_bez),
                _FormatiereString(exportCsv.brie_futt_futter),
                _FormatiereString(exportCsv.brie_futt_bez),
                _FormatiereString(exportCsv.brie_matr_matr),
                _FormatiereString(exportCsv.brie_matr_bez),
                _FormatiereString(exportCsv.brie_farb_farbe),
                _FormatiereString(exportCsv.brie_farb_bez),
                _FormatiereString(exportCsv.brie_saisonname),
                _FormatiereString(exportCsv.brie_original_fabbez),
                _FormatiereString(exportCsv.brie_original_matrbez),
                _FormatiereString(exportCsv.brie_trmk_trademark),
                _FormatiereString(exportCsv.brie_trmk_bez),
                _FormatiereString(exportCsv.brie_stkz_stkz),
                _FormatiereString(exportCsv.brie_stkz_bez),
                _FormatiereString(exportCsv.brie_kond_kond),
                _FormatiereString(exportCsv.brie_kond_bez),
                _FormatiereBool(exportCsv.brie_festpreis),
                _FormatiereBool(exportCsv.brie_kein_etikett),
                _FormatiereBool(exportCsv.brie_sortiert),
                _FormatiereDecimalAsString(exportCsv.brie_min_bestellwert),
                _FormatiereIntAsString(exportCsv.brie_min_bestellmenge),
                _FormatiereString(exportCsv.brie_ek_abwicklung),
                _FormatiereString(exportCsv.brie_shoptext),
                _FormatiereBool(exportCsv.brie_onlineartikel),
                _FormatiereString(exportCsv.brie_etiketten_typ),
                _FormatiereString(exportCsv.brie_werbemittel),
                _FormatiereString(exportCsv.brie_serv_bez),
                _FormatiereString(exportCsv.brie_bemerkung),
                _FormatiereString(exportCsv.brie_fehlermeldung)
                );
        }
    }
}
