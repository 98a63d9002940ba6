/*
 * Puts the article export CSV in an "ElvoNexSF" folder under the transfer path and adds an image
 * copy step through an injected ISchaufensterBildKopierer. The notify step after the upload does
 * nothing. Everything else, including the step order, validation and error cleanup, comes from the
 * base class. The parameterless constructor wires default collaborators and gets the directory
 * uploader from EdiFabrik instead of constructing it.
 */
using System.IO;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen.Basis.Backend.Interfaces;
using ElvoNex.Implementationen.Artikelverwaltung.Schaufenster;
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen;
using Implementationen;
using Implementationen.Artikelverwaltung;

namespace ElvoNex.Implementationen.Artikelverwaltung.Schaufenster
{
    public class ElvoNexSchaufensterArtikelDateiExportierer : SchaufensterArtikelDateiExportierer
    {
        /// <summary>
        /// Read only by _KopiereBilder, because the base class has no image step of its own.
        /// </summary>
        private readonly ISchaufensterBildKopierer _BildKopierer;

        public ElvoNexSchaufensterArtikelDateiExportierer()
            : this(new ElvoNexSchaufensterArtikelCsvWandler(), new CsvDateiErsteller<SchaufensterArtikelCsv>(), global::GlobaleDefinitionen.Fabriken.EdiFabrik.Invoke().Erzeuge<IElvoNexSchaufensterArtikelVerzeichnisHochlader>(), new DateiBasisOperationen(), new SchaufensterExportUriAufrufer(), new SchaufensterBildKopierer(), new VerzeichnisBasisOperationen())
        {
        }

        public ElvoNexSchaufensterArtikelDateiExportierer(ICsvWandler<SchaufensterArtikelExport, SchaufensterArtikelCsv> csvWandler, ICsvDateiErsteller<SchaufensterArtikelCsv> csvDateiErsteller, ISchaufensterArtikelVerzeichnisHochlader verzeichnisHochlader, IDateiBasisOperationen dateiBasisOperationen, ISchaufensterExportUriAufrufer schaufensterExportUriAufrufer, ISchaufensterBildKopierer bildKopierer, IVerzeichnisBasisOperationen verzeichnisBasisOperationen)
            : base(csvWandler, csvDateiErsteller, verzeichnisHochlader, dateiBasisOperationen, schaufensterExportUriAufrufer, verzeichnisBasisOperationen)
        {
            _BildKopierer = bildKopierer;
        }

        protected override void _ErstelleVerzeichnis()
        {
            // This replaces the base folder name. The CSV path and the uploaded folder both derive
            // from _SchaufensterArtikelVerzeichnis, so changing it moves both.
            _SchaufensterArtikelVerzeichnis = Path.Combine(_TransferPfad, "ElvoNexSF");
            _PruefeVerzeichnisUndLegeEsGegebenenfallsAn();
        }

        /// <summary>
        /// The base _ErstelleDateiUndLadeSieHoch still calls this last, so for this type nothing
        /// runs after the upload.
        /// </summary>
        protected override void _InformiereDasSchaufensterUeberDenExport()
        {
        }

        protected override void _KopiereBilder()
        {
            // Runs inside the base _ErstelleCsvDatei before _LoescheEkNetto, so the copier sees
            // _ExportDaten with EkNetto not yet zeroed.
            _BildKopierer.KopiereBilderFuer(_Parameter, _ExportDaten, _LetzteAusfuehrung, _SchaufensterArtikelVerzeichnis);
        }
    }
}
