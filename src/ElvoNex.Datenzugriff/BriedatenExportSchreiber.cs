/*
 * Writes Brie records as a semicolon-separated CSV export. Conversion and batching come from
 * CsvExportSchreiberBasis, with BriedatenExportCsvWandler passing records through and
 * BriedatenExportSatzErsteller formatting each row. This class adds the heading line and a per-row
 * cleanup step. Its 62 localized column titles must stay in the same order as the row fields,
 * because values are matched to columns only by position. Three constructors allow the default
 * parts, custom row builders, or fully injected file, directory, writer and zip operations to be
 * used.
 */
using System.Collections.Generic;
using System.Text;
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen;
using ElvoNex.Resourcen;
using Implementationen;

namespace ElvoNex.Datenzugriff {
    public class BriedatenExportSchreiber : CsvExportSchreiberBasis<Brie, Brie>, IBriedatenExportSchreiber {
		/// <summary>
		/// The parameterless constructor wires in the pass-through converter and the 62-field row
		/// builder.
		/// </summary>
		public BriedatenExportSchreiber() : this(new BriedatenExportCsvWandler(), new BriedatenExportSatzErsteller()) {}

        public BriedatenExportSchreiber(ICsvWandler<Brie, Brie> exportWandler,
            ICsvExportSatzErsteller<Brie> csvExportSatzErsteller)
            : base(exportWandler, csvExportSatzErsteller) {
            // Both injecting constructors set the inherited _ZeilenanzahlProSchreibvorgang to
            // 1000. Any change to this value must be made in both of them.
            _ZeilenanzahlProSchreibvorgang = 1000;
        }

        /// <summary>
        /// This overload also hands the file-system, writer and zip dependencies to the base class,
        /// so they can be swapped out, for example in tests.
        /// </summary>
        public BriedatenExportSchreiber(ICsvWandler<Brie, Brie> exportWandler,
            ICsvExportSatzErsteller<Brie> csvExportSatzErsteller,
            IVerzeichnisBasisOperationen verzeichnisBasisOperationen,
            IDateiBasisOperationen dateiBasisOperationen,
            IDateiSchreiber dateiSchreiber,
            IDateiZipper dateiZipper) :
                base(exportWandler, csvExportSatzErsteller, verzeichnisBasisOperationen, dateiBasisOperationen, dateiSchreiber, dateiZipper) {
            _ZeilenanzahlProSchreibvorgang = 1000;
        }

        /// <summary>
        /// Writes the single heading line to the inherited _TempExportdatei using Encoding.Default,
        /// the platform default encoding, through the inherited _DateiSchreiber.
        /// </summary>
        public void SchreibeDateikopf() {
            var zeilen = _ErstelleDateikopfFuer();
            _DateiSchreiber.Schreibe(zeilen, _TempExportdatei, Encoding.Default);
        }

        /// <summary>
        /// Column titles come from StaticsResourcen by key, in exactly the order that
        /// BriedatenExportSatzErsteller emits its 62 values. The number fields and their
        /// descriptions alternate in pairs, from Weite to Konditionengruppe.
        /// </summary>
        private List<string> _ErstelleDateikopfFuer() {
            var dateikopf = new List<string> {
                StaticsResourcen.Resourcen["Herstellernummer"],
                StaticsResourcen.Resourcen["Herstellerbezeichnung"],
                StaticsResourcen.Resourcen["HerstellerGln"],
                StaticsResourcen.Resourcen["Artikelnummer2"],
                StaticsResourcen.Resourcen["Herstellerartikelnummer"],
                StaticsResourcen.Resourcen["SelviroArtikelnummer"],
                StaticsResourcen.Resourcen["Modell"],
                StaticsResourcen.Resourcen["Groessengang"],
                StaticsResourcen.Resourcen["EkBrutto"],
                StaticsResourcen.Resourcen["EkNetto"],
                StaticsResourcen.Resourcen["vksoll"],
                StaticsResourcen.Resourcen["VkRedu"],
                StaticsResourcen.Resourcen["Uvp"],
                StaticsResourcen.Resourcen["MwstSatz"],
                StaticsResourcen.Resourcen["Warengruppen"],
                StaticsResourcen.Resourcen["BildnameVoll"],
                StaticsResourcen.Resourcen["Identnr"],
                StaticsResourcen.Resourcen["EingabeMitGroesse"],
                StaticsResourcen.Resourcen["DruckgroesseKopfzeile"],
                StaticsResourcen.Resourcen["GroesseReihenfolge"],
                StaticsResourcen.Resourcen["HerstellerGtin"],
                StaticsResourcen.Resourcen["Etikettenbarcode"],
                StaticsResourcen.Resourcen["Filiale"],
                StaticsResourcen.Resourcen["Bestand"],
                StaticsResourcen.Resourcen["WeiteNummer"],
                StaticsResourcen.Resourcen["WeiteBezeichnung"],
                StaticsResourcen.Resourcen["ErlebnisNummer"],
                StaticsResourcen.Resourcen["ErlebnisBezeichnung"],
                StaticsResourcen.Resourcen["AbsatzNummer"],
                StaticsResourcen.Resourcen["AbsatzBezeichnung"],
                StaticsResourcen.Resourcen["FormNummer"],
                StaticsResourcen.Resourcen["FormBezeichnung"],
                StaticsResourcen.Resourcen["SohleNummer"],
                StaticsResourcen.Resourcen["SohleBezeichnung"],
                StaticsResourcen.Resourcen["FutterNummer"],
                StaticsResourcen.Resourcen["FutterBezeichnung"],
                StaticsResourcen.Resourcen["MaterialNummer"],
                StaticsResourcen.Resourcen["MaterialBezeichnung"],
                StaticsResourcen.Resourcen["FarbeNummer"],
                StaticsResourcen.Resourcen["FarbeBezeichnung"],
                StaticsResourcen.Resourcen["Saisonbezeichnung"],
                StaticsResourcen.Resourcen["OriginalFarbbezeichnung"],
                StaticsResourcen.Resourcen["OriginalMaterialbezeichnung"],
                StaticsResourcen.Resourcen["HandelsmarkeNummer"],
                StaticsResourcen.Resourcen["HandelsmarkeBezeichnung"],
                StaticsResourcen.Resourcen["SortimentskennzeichenNummer"],
                StaticsResourcen.Resourcen["SortimentskennzeichenBezeichnung"],
                StaticsResourcen.Resourcen["KonditionengruppeNummer"],
                StaticsResourcen.Resourcen["KonditionengruppeBezeichnung"],
                StaticsResourcen.Resourcen["Festpreis"],
                StaticsResourcen.Resourcen["KeinEtikett"],
                StaticsResourcen.Resourcen["Sortiert"],
                StaticsResourcen.Resourcen["Mindestbestellwert"],
                StaticsResourcen.Resourcen["Mindestbestellmenge"],
                StaticsResourcen.Resourcen["EkAbwicklung"],
                StaticsResourcen.Resourcen["Shoptext"],
                StaticsResourcen.Resourcen["Onlineartikel"],
                StaticsResourcen.Resourcen["Etikettentyp"],
                StaticsResourcen.Resourcen["Werbemittel"],
                StaticsResourcen.Resourcen["Services"],
                StaticsResourcen.Resourcen["Bemerkungsfeld"],
                StaticsResourcen.Resourcen["Fehlermeldungen"]
            };

            // The titles are joined into one line, for example "A;B;C", and wrapped in a
            // one-element list because the writer takes a list of lines. Titles are neither quoted
            // nor escaped.
            return new List<string> { string.Join(";", dateikopf) };
        }

        protected override void _FuegeZeileAn(string zeile) {
            // Null rows are dropped without being buffered.
            if (zeile == null) return;
            // Every double quote is removed from the whole line before it is buffered in
            // _CsvZeilen, so a value like 12"a is written as 12a.
            zeile = zeile.Replace("\"", string.Empty);
            _CsvZeilen.Add(zeile);
        }
    }
}
