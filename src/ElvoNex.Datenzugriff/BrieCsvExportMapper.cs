/*
 * Exports to a CSV file the import rows of one batch key whose import status is one of three
 * failure states. The same filter is queried twice. The first pass runs with direct writing off
 * and only checks that the query succeeded and returned at least one row. The second pass sets
 * `_SchreibeExportdateiDirekt`, so each record turned into a `Brie` by `ErzeugeDatenObjektAus` is
 * written as a CSV line while the data is read. The writer is prepared and its header written
 * before that pass, and its remaining lines are written after it. Messages collect in
 * `AktuelleFehlermeldungen`, which is returned.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung.Standardbridge;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using static GlobaleDefinitionen.ServerParameter;

namespace ElvoNex.Datenzugriff {
    public class BrieCsvExportMapper : BrieMapper, IBrieCsvExportMapper {
        /// <summary>
        /// This flag is true only while the second query in `_ErmittelUndSchreibeDaten` runs, and
        /// `ErzeugeDatenObjektAus` writes a line only while it is true.
        /// </summary>
        private bool _SchreibeExportdateiDirekt;
        private readonly IBriedatenExportSchreiber _BriedatenExportSchreiber;
        private readonly WinWaResourcenManager _WinWaResourcenManager;

        public BrieCsvExportMapper() : this(new BriedatenExportSchreiber()) {}

        public BrieCsvExportMapper(IBriedatenExportSchreiber briedatenExportSchreiber) {
            _BriedatenExportSchreiber = briedatenExportSchreiber;
            _WinWaResourcenManager = new WinWaResourcenManager();
        }

        public FehlerObjekt ErmittleFehlerhaftImportierteDaten(ServerParameter serverParameter, int keyBrik, string csvDateinameMitPfad) {
            var filter = _Filterkriteriums(keyBrik);
            // The culture is set before any resource lookup, so the messages added in
            // `_PruefeFehlerhafteDatensaetze` come in the language of `serverParameter.Sprache`.
            _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            return _ErmittelUndSchreibeDaten(serverParameter, filter, csvDateinameMitPfad);
        }

        private List<Filterkriterium> _Filterkriteriums(int keyBrik) {
            var fehlerhafteImportStati = new List<ImportStatus>() {
                ImportStatus.FehlerBeimSichern,
                ImportStatus.FehlerBeiSistOderInsis,
                ImportStatus.FehlerInStandardwarengruppe
            };

            // Both criteria must match: the batch key must equal `keyBrik`, and the status must be
            // in the failure list. The statuses are cast to byte for the `SelectIn` comparison.
            return new List<Filterkriterium> {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Normal, Operator.Gleich, nameof(Brie.brie_key_brik), keyBrik),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Normal, Operator.SelectIn, nameof(Brie.brie_importstatus), fehlerhafteImportStati.Select(x=> (byte)x).ToArray())
            };
        }

        private FehlerObjekt _ErmittelUndSchreibeDaten(ServerParameter serverParameter, IList<Filterkriterium> filter, string datei) {
            var pruefErgebnis = _PruefeFehlerhafteDatensaetze(serverParameter, filter);

            // If the check fails, no file is prepared or written, and only the collected messages
            // are returned.
            if (!pruefErgebnis) return AktuelleFehlermeldungen;

            _BriedatenExportSchreiber.BereiteCsvExportVor(datei);
            _BriedatenExportSchreiber.SchreibeDateikopf();

            // The list returned by this call is ignored, because the rows reach the file one by
            // one as they are created. Resetting the flag afterwards keeps later queries on this
            // instance from writing lines.
            _SchreibeExportdateiDirekt = true;
            HoleAlleFuerFilter(serverParameter, filter);
            _SchreibeExportdateiDirekt = false;

            _BriedatenExportSchreiber.SchreibeVorhandeneRestzeilen();

            return AktuelleFehlermeldungen;
        }

        private bool _PruefeFehlerhafteDatensaetze(ServerParameter serverParameter, IList<Filterkriterium> filter) {
            // The flag is cleared so this check pass never writes lines, even if an earlier run
            // left it set.
            _SchreibeExportdateiDirekt = false;

            var fehlerhafteDatens = HoleAlleFuerFilter(serverParameter, filter);

            // A null result, or any error already recorded, is reported as an undefined error.
            if (fehlerhafteDatens == null || AktuelleFehlermeldungen.HatFehler()) {
                AktuelleFehlermeldungen.AddRange(new FehlerObjekt(_WinWaResourcenManager["Undefinierter_Fehler_aufgetreten"]));
                return false;
            }

            // If the query succeeded with zero rows, a "no faulty records" message is added and
            // the export stops.
            if (!fehlerhafteDatens.Any()) {
                AktuelleFehlermeldungen.AddRange(new FehlerObjekt(_WinWaResourcenManager["KeineFehlerhafteDatensaetzeVorhanden"]));
                return false;
            }
            return true;
        }

        public override Brie ErzeugeDatenObjektAus(IDataRecord datensatz) {
            var brie = base.ErzeugeDatenObjektAus(datensatz);

            if (_SchreibeExportdateiDirekt) {
                _BriedatenExportSchreiber.SchreibeCsvZeile(brie);
            }

            return brie;
        }
    }
}
