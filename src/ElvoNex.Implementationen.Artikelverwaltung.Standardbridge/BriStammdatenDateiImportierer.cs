/*
 * Imports one semicolon-separated master data file for a given Brik key and returns the collected
 * errors. Importiere sets the culture for messages, stores the key and a fresh error object, then
 * hands over to the base import. The import step reads rows through the CSV parser, converts each
 * row, stamps the key on every record, and runs the check-and-complete service over them. It saves
 * the list only if no error was collected. Any exception is logged and added to the same error
 * object instead of propagating.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Edifact.Import;
using ElvoNex.Resourcen;
using Implementationen.Druck;
using GlobaleDefinitionen;
using Datenzugriff;
using GlobaleDefinitionen.Extensions;
using Implementationen;
using GlobaleDefinitionen.Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class BriStammdatenDateiImportierer : DateiImportiererBasis, IBriDateiImportierer
    {
        private readonly ICsvDateiZerleger<BriStammdatenCsvZeile> _CsvDateiZerleger;
        private readonly IBrieService _BrieService;
        private readonly IBriStammdatenCsvZeilenWandler _Wandler;
        private readonly IBrieSatzPruefenUndErgaenzen _BriePruefenUndErgaenzen;
        private readonly WinWaResourcenManager _WinWaResourcenManager;
        /// <summary>
        /// Brik key of the current import, copied onto every converted record as brie_key_brik.
        /// </summary>
        private int _KeyBrik;

        /// <summary>
        /// Errors of the current import; Importiere returns this same object.
        /// </summary>
        private FehlerObjekt _Fehler;

        public BriStammdatenDateiImportierer() : this(new CsvDateiZerleger<BriStammdatenCsvZeile>(),
            new BrieImplementation(), new BriStammdatenCsvZeilenWandler(), new BrieSatzPruefenUndErgaenzen())
        {
        }

        public BriStammdatenDateiImportierer(ICsvDateiZerleger<BriStammdatenCsvZeile> csvDateiZerleger
            , IBrieService brieService, IBriStammdatenCsvZeilenWandler wandler, IBrieSatzPruefenUndErgaenzen pruefenUndErgaenzen)
        {
            _CsvDateiZerleger = csvDateiZerleger;
            _BrieService = brieService;
            _Wandler = wandler;
            _BriePruefenUndErgaenzen = pruefenUndErgaenzen;
            _WinWaResourcenManager = new WinWaResourcenManager();
        }

        public FehlerObjekt Importiere(ServerParameter serverParameter, string dateiname, int keyBrik)
        {
            _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            _KeyBrik = keyBrik;
            _Fehler = new FehlerObjekt();
            base.Importiere(serverParameter, dateiname);
            return _Fehler;
        }

        protected override void _ImportiereDieAktuelleDatei()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Information, "Importiere  Datei: " + _Dateiname, _ServerParameter.UserId, "BriStammdatenDateiImportierer");
            try
            {
                // Covers the import step running without Importiere having created the error
                // object.
                if (_Fehler == null)
                {
                    _Fehler = new FehlerObjekt();
                }
                var stammdatenCsvZeilen = _LeseDatei();
                var stammdatenListe = _Wandle(stammdatenCsvZeilen);
                _PruefenUndErgaenzen(stammdatenListe);
                // Errors collected so far, such as those from initialising the checks, stop the
                // import before anything is saved.
                if (_Fehler.HatFehler()) return;
                _SpeichereImportdaten(stammdatenListe);
            }
            catch (System.Exception exception)
            {
               // An exception inside Zerlege skips the unsubscribe in _LeseDatei. The error
               // handler is removed here so it does not fire twice on a later import with the same
               // parser.
               _CsvDateiZerleger.TrageFehlerEin -= _OnTrageFehlerEin;
               LogSchreiber.SchreibeException(exception, _ServerParameter.UserId, "BriStammdatenDateiImportierer");
               if (_Fehler == null)
               {
                   _Fehler = new FehlerObjekt();
               }
               _Fehler.AddRange(new FehlerObjekt(exception.Message));
            }
        }

        private void _PruefenUndErgaenzen(IEnumerable<Brie> liste)
        {
            // If initialisation reports an error, no record is checked.
            _Fehler.AddRange(_BriePruefenUndErgaenzen.Initialisiere(_ServerParameter));
            if (_Fehler.HatFehler()) return;

            foreach (var brie in liste)
            {
                _BriePruefenUndErgaenzen.Bearbeite(_ServerParameter, brie);
            }
        }

        private IList<Brie> _Wandle(IEnumerable<BriStammdatenCsvZeile> bridgeZeilen)
        {
            var liste =
                bridgeZeilen.Select(_WandleZeile)
                    .Where(zeile => zeile != null)
                    .ToList();
            // Every record, including error records from the converter, gets the key of this
            // import.
            liste.ForEach(x => x.brie_key_brik = _KeyBrik);
            return liste;
        }

        private Brie _WandleZeile(BriStammdatenCsvZeile bridgeZeile)
        {
            // Null rows produce null here and are dropped by the Where in _Wandle.
            if (bridgeZeile == null) return null;
            return _Wandler.Wandle(bridgeZeile);
        }

        private void _SpeichereImportdaten(IList<Brie> liste)
        {
            var fehler = _BrieService.SpeichereListe(_ServerParameter, liste);
            // A null result from the service counts as a failed save; the service's own errors are
            // replaced by one localised message.
            if (fehler == null || fehler.HatFehler())
            {
                _Fehler.AddRange(new FehlerObjekt(_WinWaResourcenManager["Fehler_beim_Speichern_aufgetreten"]));
            }
        }

        private IEnumerable<BriStammdatenCsvZeile> _LeseDatei()
        {
            _Dateiendung = ".CSV";
            _CsvDateiZerleger.Trennzeichen = ';';
            _CsvDateiZerleger.ZeilenEinzelnImportieren = true;
            // Handlers are attached only around the parse and removed right after, so repeated
            // imports with the same parser do not stack them.
            _CsvDateiZerleger.TrageOriginalzeileEin += _OnTrageOriginalzeileEin;
            _CsvDateiZerleger.TrageFehlerEin += _OnTrageFehlerEin;
            var importierteDateien = _CsvDateiZerleger.Zerlege(_Dateiname);

            _CsvDateiZerleger.TrageOriginalzeileEin -= _OnTrageOriginalzeileEin;
            _CsvDateiZerleger.TrageFehlerEin -= _OnTrageFehlerEin;
            return importierteDateien;
        }

        private void _OnTrageOriginalzeileEin(BriStammdatenCsvZeile bridgeZeile, string zeile)
        {
            bridgeZeile.Originalzeile = zeile;
        }

        /// <summary>
        /// Stores the parser's error on the row; BriStammdatenCsvZeilenWandler turns such rows into
        /// failed records carrying this message.
        /// </summary>
        private void _OnTrageFehlerEin(BriStammdatenCsvZeile bridgeZeile, string zeile, string fehler)
        {
            bridgeZeile.Originalzeile = zeile;
            bridgeZeile.Fehler = fehler;
        }
    }
}
