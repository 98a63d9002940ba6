/*
 * Runs the export of incorrectly imported records for one import identified by keyBrik and reports
 * the outcome as an Ergebnis carrying the file path. The steps run in a fixed order. It checks the
 * server parameters, sets the resource culture from the user's language, stores the parameters,
 * gets the target path from the file-name builder, and finally delegates the actual export to
 * IBrieCsvExportMapper.
 */
using System;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using static GlobaleDefinitionen.ServerParameter;

namespace Implementationen {
    public class BriedatenExportImplementation : IBriedatenExportImplementation {
        private readonly IBrieCsvExportMapper _BrieCsvExportMapper;
        private readonly IBriedatenExportDateinamenErsteller _DateinamenErsteller;
        /// <summary>
        /// Set on each call to ExportiereFehlerhafteDatensaetze and then read by the export step
        /// and the error log. One instance therefore keeps the parameters of its most recent call.
        /// </summary>
        private ServerParameter _ServerParameter;
        private readonly WinWaResourcenManager _WinWaResourcenManager;

        public BriedatenExportImplementation() : this(new BrieCsvExportMapper(), new BriedatenExportDateinamenErsteller()) { }

        public BriedatenExportImplementation(IBrieCsvExportMapper brieCsvExportMapper,IBriedatenExportDateinamenErsteller dateinamenErsteller) {
            _BrieCsvExportMapper = brieCsvExportMapper;
            _DateinamenErsteller = dateinamenErsteller;
            _WinWaResourcenManager = new WinWaResourcenManager();
        }

        public Ergebnis<string> ExportiereFehlerhafteDatensaetze(ServerParameter serverParameter, int keyBrik) {
            try {
                if (serverParameter == null) {
                    // This message is looked up before the culture is set, so it is not yet
                    // localized to the user's language.
                    return Ergebnis<string>.Fehlschlag(StaticsResourcen.Resourcen["KeineServerparameter"]);
                }
                // Setting the culture first lets the later _WinWaResourcenManager messages appear
                // in the user's language.
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
                _ServerParameter = serverParameter;
                var csvDateinameMitPfad = _DateinamenErsteller.Erstelle(serverParameter);

                // An empty path means the file-name builder failed and has already logged the
                // cause.
                if (string.IsNullOrEmpty(csvDateinameMitPfad)) {
                    return Ergebnis<string>.Fehlschlag(_WinWaResourcenManager["DerDateinameWurdeNichtAngegeben"]);
                }

                var fehler = _ExportiereDatensaetzeInCsvDatei(keyBrik, csvDateinameMitPfad);

                // A null result and a result with errors are both reported as failure. The error
                // text is used when one is available, and a generic message otherwise.
                if (fehler == null || fehler.HatFehler()) {
                    return Ergebnis<string>.Fehlschlag((fehler != null)
                        ? fehler.ToString()
                        : _WinWaResourcenManager["Undefinierter_Fehler_aufgetreten"]);
                }
                return Ergebnis<string>.Erfolg(csvDateinameMitPfad);
            }
            catch (Exception e) {
                // Unexpected exceptions are logged as Fatal under "IPOS" and returned as
                // UnerwarteterFehler with the full exception text.
                ElvoNex.LogSchreiber.SchreibeLogEintrag(ElvoNex.LogLevel.Fatal, e.ToString(), _ServerParameter.UserId, "IPOS");
                return Ergebnis<string>.UnerwarteterFehler(e.ToString());
            }
        }

        /// <summary>
        /// Passes the stored server parameters, keyBrik and target path to the mapper and returns
        /// its FehlerObjekt unchanged.
        /// </summary>
        private FehlerObjekt _ExportiereDatensaetzeInCsvDatei(int keyBrik, string csvDateinameMitPfad) {
            return _BrieCsvExportMapper.ErmittleFehlerhaftImportierteDaten(_ServerParameter, keyBrik, csvDateinameMitPfad);
        }
    }
}
