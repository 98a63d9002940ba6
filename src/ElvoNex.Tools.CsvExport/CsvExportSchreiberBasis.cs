/*
 * Writes a CSV export in batches through a temporary file. Call BereiteCsvExportVor once, then
 * SchreibeCsvZeile for each source object, then SchreibeVorhandeneRestzeilen. Lines collect in
 * _CsvZeilen and are handed to _DateiSchreiber for the .tmp file whenever the batch size is
 * reached. Only the last step moves the .tmp file over the export file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using GlobaleDefinitionen;

namespace ElvoNex.Tools.CsvExport
{
    /// <summary>
    /// Schreibt Exportzeilen in eine CSV-Datei: jede Quelle wird gewandelt, als Zeile gesammelt und je
    /// _ZeilenanzahlProSchreibvorgang Zeilen in eine temporaere Datei geschrieben; SchreibeVorhandeneRestzeilen schreibt den Rest
    /// und ersetzt damit die Exportdatei.
    /// </summary>
    public abstract class CsvExportSchreiberBasis<TQuelle, TZeile>
    {
        private readonly ICsvWandler<TQuelle, TZeile> _ExportWandler;
        private readonly ICsvExportSatzErsteller<TZeile> _CsvExportSatzErsteller;
        private readonly IVerzeichnisBasisOperationen _VerzeichnisBasisOperationen;
        private readonly IDateiBasisOperationen _DateiBasisOperationen;
        protected readonly IDateiSchreiber _DateiSchreiber;
        protected readonly IDateiZipper _DateiZipper;
        protected int _ZeilenanzahlProSchreibvorgang = 1000;
        protected List<string> _CsvZeilen = new List<string>();
        protected string _Exportdatei;
        protected string _TempExportdatei;

        /// <summary>
        /// No zipper is passed here, so _DateiZipper stays null unless the longer constructor
        /// supplies one.
        /// </summary>
        protected CsvExportSchreiberBasis(ICsvWandler<TQuelle, TZeile> exportWandler, ICsvExportSatzErsteller<TZeile> csvExportSatzErsteller)
            : this(exportWandler, csvExportSatzErsteller, new VerzeichnisBasisOperationen(), new DateiBasisOperationen(), new DateiSchreiber(), null)
        {
        }

        protected CsvExportSchreiberBasis(ICsvWandler<TQuelle, TZeile> exportWandler, ICsvExportSatzErsteller<TZeile> csvExportSatzErsteller,
            IVerzeichnisBasisOperationen verzeichnisBasisOperationen, IDateiBasisOperationen dateiBasisOperationen,
            IDateiSchreiber dateiSchreiber, IDateiZipper dateiZipper)
        {
            _ExportWandler = exportWandler;
            _CsvExportSatzErsteller = csvExportSatzErsteller;
            _VerzeichnisBasisOperationen = verzeichnisBasisOperationen;
            _DateiBasisOperationen = dateiBasisOperationen;
            _DateiSchreiber = dateiSchreiber;
            _DateiZipper = dateiZipper;
        }

        public void BereiteCsvExportVor(string datei)
        {
            _Exportdatei = datei;
            // The temp path comes from the target path, so export.csv gives export.csv.tmp, and
            // the previous export stays in place until the final move.
            _TempExportdatei = datei + ".tmp";
            _CsvZeilen = new List<string>();
            _VerzeichnisBasisOperationen.ErstelleVerzeichnis(_VerzeichnisBasisOperationen.BestimmeVerzeichnis(datei));
            // A .tmp file left over from an earlier run is deleted before any new lines are
            // written.
            if (_DateiBasisOperationen.ExistiertDieDatei(_TempExportdatei))
            {
                _DateiBasisOperationen.DateiLoeschen(_TempExportdatei);
            }
        }

        public void SchreibeCsvZeile(TQuelle quelle)
        {
            // The converter may yield zero or more rows for one source, and each row becomes one
            // CSV line.
            foreach (var zeile in _ExportWandler.Wandle(new[] { quelle }))
            {
                _FuegeZeileAn(_CsvExportSatzErsteller.ErstelleZeileAus(zeile));
            }
            // The check runs only after all lines of one source are added, so with the default of
            // 1000 a batch can go over 1000 when one source yields several rows.
            if (_CsvZeilen.Count >= _ZeilenanzahlProSchreibvorgang)
            {
                _SchreibeGesammelteZeilen();
            }
        }

        public void SchreibeVorhandeneRestzeilen()
        {
            _SchreibeGesammelteZeilen();
            // The old export is deleted first because File.Move throws if the target already
            // exists.
            if (_DateiBasisOperationen.ExistiertDieDatei(_Exportdatei))
            {
                _DateiBasisOperationen.DateiLoeschen(_Exportdatei);
            }
            File.Move(DateiBasisOperationen.Pfad(_TempExportdatei), DateiBasisOperationen.Pfad(_Exportdatei));
        }

        /// <summary>
        /// Virtual so that derived writers can change how each line is collected.
        /// </summary>
        protected virtual void _FuegeZeileAn(string zeile)
        {
            _CsvZeilen.Add(zeile);
        }

        private void _SchreibeGesammelteZeilen()
        {
            _DateiSchreiber.Schreibe(_CsvZeilen, _TempExportdatei, Encoding.Default);
            // Cleared after each write so the same lines are not handed to the writer again in the
            // next batch.
            _CsvZeilen.Clear();
        }
    }
}
