/*
 * Builds the full path of the CSV file that receives incorrectly imported AutoBridge records. The
 * base folder is read from option 5002 through IOptiService, and the result is that folder plus
 * "AutoBridge" plus the fixed file name. For example, an option value C:\Transfer gives
 * C:\Transfer\AutoBridge\AutoBridgeFehlerhafteDaten.csv.
 */
using System;
using System.IO;
using GlobaleDefinitionen;

namespace Implementationen {
    public class BriedatenExportDateinamenErsteller : IBriedatenExportDateinamenErsteller {
        private readonly IOptiService _OptiService;

        public BriedatenExportDateinamenErsteller() : this(new OptiImplementation()) {}
        
        public BriedatenExportDateinamenErsteller(IOptiService optiService) {
            _OptiService = optiService;
		}

        /// <summary>
        /// Any exception is logged as Fatal, and an empty string is returned instead of a path.
        /// Callers must therefore treat an empty result as failure.
        /// </summary>
        public string Erstelle(GlobaleDefinitionen.ServerParameter parameter) {
            try {
                return _Erstelle(parameter);
            }
            catch (Exception e) {
                ElvoNex.LogSchreiber.SchreibeException(ElvoNex.LogLevel.Fatal, e, parameter.UserId, "BriedatenExportDateinamenErsteller");
                return string.Empty;
            }
        }

        private string _Erstelle(GlobaleDefinitionen.ServerParameter parameter) {
            var pfad = _ErmittleDenExportPfad(parameter);
            return Path.Combine(pfad, "AutoBridgeFehlerhafteDaten.csv");
        }

        private string _ErmittleDenExportPfad(GlobaleDefinitionen.ServerParameter parameter) {
            // An unset option falls back to an empty string, which the next check turns into an
            // InvalidDataException. Erstelle catches that exception and returns an empty string.
            var exportPfad = _OptiService.HoleStringWertMitDefault(parameter, 5002, string.Empty);
            if (String.IsNullOrEmpty(exportPfad))
                throw new InvalidDataException("Der Transferpfad konnte nicht ermittelt werden.");

            return Path.Combine(exportPfad, "AutoBridge");
        }
    }
}
