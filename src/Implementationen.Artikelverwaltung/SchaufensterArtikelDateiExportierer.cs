/*
 * Writes article export data to a CSV file in a folder under a transfer path, uploads that folder
 * and then calls a notify step. Exportiere validates its arguments and stores them in instance
 * fields, and every later step reads those fields instead of taking parameters. The steps run in a
 * fixed order: ensure the folder, build the CSV (with an image hook and EkNetto clearing), upload,
 * notify. Subclasses change the folder, image copy and notify steps through the virtual members.
 * Exceptions from these steps are caught, the CSV file is deleted if it exists, and the error is
 * logged rather than rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex;
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen.Extensions;
using System.IO;
using ElvoNex.GlobaleDefinitionen.Basis.Backend.Interfaces;

namespace Implementationen.Artikelverwaltung
{
    public class SchaufensterArtikelDateiExportierer : ISchaufensterArtikelDateiExportierer
    {
        private readonly ICsvWandler<SchaufensterArtikelExport, SchaufensterArtikelCsv> _SchaufensterArtikelCsvWandler;
        private readonly ICsvDateiErsteller<SchaufensterArtikelCsv> _CsvDateiErsteller;
        private readonly ISchaufensterArtikelVerzeichnisHochlader _SchaufensterArtikelVerzeichnisHochlader;
        private readonly IDateiBasisOperationen _DateiBasisOperationen;
        private readonly ISchaufensterExportUriAufrufer _SchaufensterExportUriAufrufer;
        private readonly IVerzeichnisBasisOperationen _VerzeichnisBasisOperationen;

        /// <summary>
        /// These fields are overwritten by _PruefeUndSpeichereParameter on each call. The protected
        /// ones are read by overrides in subclasses.
        /// </summary>
        protected ServerParameter _Parameter;
        /// <summary>
        /// Assigned in _ErstelleCsvDatei and read by the cleanup in Exportiere's catch block.
        /// </summary>
        private string _Dateiname;
        private string _MansIlnummer;
        protected ObservableCollection<SchaufensterArtikelExport> _ExportDaten;
        protected DateTime? _LetzteAusfuehrung;
        protected bool _EkNettoExportieren;
        protected string _TransferPfad;
        protected string _SchaufensterArtikelVerzeichnis;

        /// <summary>
        /// Clock used only for the file name. It is internal and replaceable inside the assembly,
        /// for example to pin the hour.
        /// </summary>
        internal Func<DateTime> _AktuellesDatum = () => DateTime.Now;

        public SchaufensterArtikelDateiExportierer()
            : this(new SchaufensterArtikelCsvWandler(), new CsvDateiErsteller<SchaufensterArtikelCsv>(), Fabriken.EdiFabrik().Erzeuge<ISchaufensterArtikelVerzeichnisHochlader>(), new DateiBasisOperationen(), new SchaufensterExportUriAufrufer(), new VerzeichnisBasisOperationen())
        {
        }

        public SchaufensterArtikelDateiExportierer(ICsvWandler<SchaufensterArtikelExport, SchaufensterArtikelCsv> csvWandler, ICsvDateiErsteller<SchaufensterArtikelCsv> csvDateiErsteller, ISchaufensterArtikelVerzeichnisHochlader verzeichnisHochlader, IDateiBasisOperationen dateiBasisOperationen, ISchaufensterExportUriAufrufer schaufensterExportUriAufrufer, IVerzeichnisBasisOperationen verzeichnisBasisOperationen)
        {
            _SchaufensterArtikelCsvWandler = csvWandler;
            _CsvDateiErsteller = csvDateiErsteller;
            _SchaufensterArtikelVerzeichnisHochlader = verzeichnisHochlader;
            _DateiBasisOperationen = dateiBasisOperationen;
            _SchaufensterExportUriAufrufer = schaufensterExportUriAufrufer;
            _VerzeichnisBasisOperationen = verzeichnisBasisOperationen;
        }

        /// <summary>
        /// Invalid arguments throw before the try block, so they reach the caller. Any failure
        /// during export is swallowed and logged instead.
        /// </summary>
        public void Exportiere(ServerParameter serverParameter, string transferPfad, string mansIlnummer, ObservableCollection<SchaufensterArtikelExport> exportdaten, DateTime? letzteAusfuehrung, bool ekNettoExportieren)
        {
            _PruefeUndSpeichereParameter(serverParameter, transferPfad, mansIlnummer, exportdaten, letzteAusfuehrung, ekNettoExportieren);

            try
            {
                _ErstelleDateiUndLadeSieHoch();
            }
            catch (Exception ex)
            {
                // Removes a partly or fully written CSV so that a failed export leaves no file
                // behind. The folder itself is kept.
                if (_DateiBasisOperationen.ExistiertDieDatei(_Dateiname))
                {
                    _DateiBasisOperationen.DateiLoeschen(_Dateiname);
                }

                // _Parameter is non-null here, because validation passed before the try block.
                _SchreibeLogeintragFuerException(ex);
            }
        }

        /// <summary>
        /// A null serverParameter throws ArgumentNullException. A null or empty transferPfad or
        /// mansIlnummer, or null or empty exportdaten, throws ArgumentException. letzteAusfuehrung
        /// may be null. Fields are assigned only after every check passes, so a rejected call
        /// leaves the earlier values in place.
        /// </summary>
        private void _PruefeUndSpeichereParameter(ServerParameter serverParameter, string transferPfad, string mansIlnummer, ObservableCollection<SchaufensterArtikelExport> exportdaten, DateTime? letzteAusfuehrung, bool ekNettoExportieren)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            if (string.IsNullOrEmpty(transferPfad))
            {
                throw new ArgumentException("transferPfad");
            }

            if (string.IsNullOrEmpty(mansIlnummer))
            {
                throw new ArgumentException("mansIlnummer");
            }

            if (exportdaten == null || !exportdaten.Any())
            {
                throw new ArgumentException("exportdaten");
            }

            _Parameter = serverParameter;
            _TransferPfad = transferPfad;
            _MansIlnummer = mansIlnummer;
            _ExportDaten = exportdaten;
            _LetzteAusfuehrung = letzteAusfuehrung;
            _EkNettoExportieren = ekNettoExportieren;
        }

        /// <summary>
        /// The order matters: the folder must exist before the CSV is written there, the upload
        /// needs the finished file, and notifying comes only after a successful upload.
        /// </summary>
        private void _ErstelleDateiUndLadeSieHoch()
        {
            _ErstelleVerzeichnis();
            _ErstelleCsvDatei();
            _LadeCsvDateiHoch();
            _InformiereDasSchaufensterUeberDenExport();
        }

        /// <summary>
        /// Default folder is "Schaufenster" under the transfer path.
        /// </summary>
        protected virtual void _ErstelleVerzeichnis()
        {
            _SchaufensterArtikelVerzeichnis = Path.Combine(_TransferPfad, "Schaufenster");
            _PruefeVerzeichnisUndLegeEsGegebenenfallsAn();
        }

        /// <summary>
        /// Creates the folder only when it is missing, so repeated exports reuse it. Overrides of
        /// _ErstelleVerzeichnis call this after setting their own path.
        /// </summary>
        protected void _PruefeVerzeichnisUndLegeEsGegebenenfallsAn()
        {
            if (_VerzeichnisBasisOperationen.ExistiertDasVerzeichnis(_SchaufensterArtikelVerzeichnis))
            {
                return;
            }

            _VerzeichnisBasisOperationen.ErstelleVerzeichnis(_SchaufensterArtikelVerzeichnis);
        }

        private void _ErstelleCsvDatei()
        {
            // The full path is set before any writing, so the catch block in Exportiere can find
            // and delete the file if a later step fails.
            _Dateiname = Path.Combine(_SchaufensterArtikelVerzeichnis, _ErstelleDateinamen());
 
            // Both hooks run before Wandle, so the CSV contains zeroed EkNetto values when
            // clearing applies. The image copy still sees the original values.
            _KopiereBilder();
            _LoescheEkNetto();

            var csv = _SchaufensterArtikelCsvWandler.Wandle(_ExportDaten);
            _CsvDateiErsteller.Erstelle(csv, _Dateiname);
        }

        /// <summary>
        /// When _EkNettoExportieren is false, this sets EkNetto to 0.00m on the caller's own
        /// objects, so the caller sees the changed values after the export.
        /// </summary>
        private void _LoescheEkNetto()
        {
            if (_EkNettoExportieren)
            {
                return;
            }

            foreach (var export in _ExportDaten)
            {
                export.EkNetto = 0.00m;
            }
        }

        /// <summary>
        /// No image step by default.
        /// </summary>
        protected virtual void _KopiereBilder()
        {
        }

        /// <summary>
        /// The name has hour precision, so two exports in the same hour produce the same name. For
        /// example, mansIlnummer " 123 " gives "pric_123_" followed by the ten-digit yyyyMMddHH
        /// stamp and ".csv".
        /// </summary>
        private string _ErstelleDateinamen()
        {
            return "pric_" + _MansIlnummer.Trim() + "_" + _AktuellesDatum().ToString("yyyyMMddHH") + ".csv";
        }

        private void _LadeCsvDateiHoch()
        {
            // Passes the whole folder, not _Dateiname, to the uploader.
            _SchaufensterArtikelVerzeichnisHochlader.LadeVerzeichnisHoch(_Parameter, _SchaufensterArtikelVerzeichnis);
        }

        /// <summary>
        /// Passes mansIlnummer untrimmed, unlike the file name, which uses the trimmed value.
        /// </summary>
        protected virtual void _InformiereDasSchaufensterUeberDenExport()
        {
            _SchaufensterExportUriAufrufer.InformiereSchaufenster(_Parameter, _MansIlnummer);
        }

        private void _SchreibeLogeintragFuerException(Exception ex)
        {
            // Errors are logged against the user in _Parameter, with the fixed tag "IPOS".
            LogSchreiber.SchreibeException(ex, _Parameter.UserId, "IPOS");
        }
    }
}
