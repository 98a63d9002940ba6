/*
 * Passes each Brie record through unchanged, so export rows are built directly from the records.
 */
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff {
    public class BriedatenExportCsvWandler : CsvWandlerBasis<Brie, Brie> {
        protected override Brie _Wandle(Brie export) {
            return export;
        }
    }
}
