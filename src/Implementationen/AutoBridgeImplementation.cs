/*
 * Runs a staged import of an uploaded CSV file, tracked by one persisted Brik record per file name
 * whose brik_importstatus field carries the progress between calls. Each public operation sets the
 * request culture, looks the record up by the bare file name, checks or advances its status and
 * hands the real work to an injected collaborator. Status changes go through
 * _AktualisiereBrikStatus, which writes the new value into the record and saves it. The intended
 * order is upload, file import, check and completion, master data, then articles; only
 * StammdatenAnlegen and ArtikelAnlegen refuse to run from the wrong status. Any exception,
 * including ErgebnisFehler thrown by the lookup helpers, is caught and turned into an error
 * result.
 */
using ElvoNex.Datenzugriff.Artikelverwaltung.Interfaces;
using ElvoNex.Datenzugriff.Artikelverwaltung.Mapper;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen;
using ElvoNex.Implementationen.Artikelverwaltung.Standardbridge;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using System;
using System.ServiceModel;
using System.IO;

namespace Implementationen
{
    /// <summary>
    /// Holds no per-call state of its own; everything that must survive between service calls lives
    /// in the Brik record saved through _BrikImplementation.
    /// </summary>
    public class AutoBridgeImplementation : ImplementationenBasis<AutoBridge, IAutoBridgeMapper>, IAutoBridgeService
    {
        /// <summary>
        /// Used only to read option 5002, which this class treats as the transfer directory for
        /// uploaded files.
        /// </summary>
        private readonly IOptiService _OptiService;
        private readonly IBriDateiImportierer _BriDateiImportierer;
        /// <summary>
        /// Loads Brik records by file name or as the latest one, and saves them; every status
        /// change in this class ends in its Speichere call.
        /// </summary>
        private readonly IBrikService _BrikImplementation;
        private readonly IBrieImportPruefer _BrieImportPruefer;
        private readonly IBrieStammdatenPruefer _BrieStammdatenPruefer;
        private readonly IAutoBridgeArtikelAnlageImplementation _AutoBridgeArtikelAnlageImplementation;
        /// <summary>
        /// Builds paths, creates directories and writes the uploaded bytes to disk.
        /// </summary>
        private readonly IDateiBasisOperationen _DateiBasisOperationen;
        private readonly IWinWaResourcenManager _WinWaResourcenManager;
        private readonly IBriedatenExportImplementation _BriedatenExportImplementation;
        private readonly IAutoBridgeLoescher _AutoBridgeLoescher;
        private readonly IAmgcRefeUpdater _AmgcRefeUpdater;

        /// <summary>
        /// Wires every dependency to its default concrete type; the second constructor lets each
        /// one be replaced by another implementation of the same interface.
        /// </summary>
        public AutoBridgeImplementation() : this(new AutoBridgeMapper(), new OptiImplementation(), new BrikImplementation(), new BriStammdatenDateiImportierer(),
            new BrieImportPruefer(), new BrieStammdatenPruefer(), new AutoBridgeArtikelAnlageImplementation(), new DateiBasisOperationen(), new WinWaResourcenManager(), new BriedatenExportImplementation(), new AutoBridgeLoescher(), new AmgcRefeUpdater() ) { }

        public AutoBridgeImplementation(IAutoBridgeMapper mapper, IOptiService optiService, IBrikService brikService, IBriDateiImportierer briDateiImportierer, IBrieImportPruefer brieImportPruefer, IBrieStammdatenPruefer brieStammdatenPruefer, IAutoBridgeArtikelAnlageImplementation autoBridgeArtikelAnlageImplementation, IDateiBasisOperationen dateiBasisOperationen, IWinWaResourcenManager winWaResourcenManager, IBriedatenExportImplementation briedatenExportImplementation, IAutoBridgeLoescher autoBridgeLoescher, IAmgcRefeUpdater amgcRefeUpdater) : base(mapper)
        {
            Mapper = mapper;
            _OptiService = optiService;
            _BrikImplementation = brikService;
            _BriDateiImportierer = briDateiImportierer;
            _BrieImportPruefer = brieImportPruefer;
            _BrieStammdatenPruefer = brieStammdatenPruefer;
            _AutoBridgeArtikelAnlageImplementation = autoBridgeArtikelAnlageImplementation;
            _DateiBasisOperationen = dateiBasisOperationen;
            _WinWaResourcenManager = winWaResourcenManager;
            _BriedatenExportImplementation = briedatenExportImplementation;
            _AutoBridgeLoescher = autoBridgeLoescher;
            _AmgcRefeUpdater = amgcRefeUpdater;
        }

        #region IAutoBridgeService Implementierung

        /// <summary>
        /// Has three outcomes. With no record for the file name, a new header record is saved and
        /// the file is written. With a record that has already moved past NochNichtImportiert, the
        /// upload is refused and the stored counters are returned. Otherwise the file is
        /// overwritten and the existing record is reused.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<AutoBridge> LadeCsvDateiHoch(ServerParameter serverParameter, string dateiname, byte[] csvDateiInhalt)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);

                // Path.GetFileName drops any directory part, so "C:\in\a.csv" and "a.csv" find the
                // same record.
                var letzterImportierterBrikSatz = _BrikImplementation.ErmittleImportierteDatei(serverParameter, Path.GetFileName(dateiname));
                if (letzterImportierterBrikSatz == null)
                {
                    return _SpeichereImportdatei(serverParameter, dateiname, csvDateiInhalt);
                }

                // The byte comparison treats every status value above NochNichtImportiert as some
                // later step having already run.
                if (letzterImportierterBrikSatz.brik_importstatus > (byte)ImportStatus.NochNichtImportiert)
                {
                    return Ergebnis<AutoBridge>.Fehlschlag(_WinWaResourcenManager["DateiWurdeBereitsImportiert"], _WandleBrikZuAutoBridge(letzterImportierterBrikSatz));
                }

                // The record exists but its import has not started, so only the file on disk is
                // replaced and no second record is created.
                _KopiereDateiInsTransferVerzeichnis(serverParameter, dateiname, csvDateiInhalt);

                return Ergebnis<AutoBridge>.Erfolg(_WandleBrikZuAutoBridge(letzterImportierterBrikSatz));
            }
            catch (Exception ex)
            {
                return _BehandleTypedException<AutoBridge>(serverParameter, ex);
            }
        }

        /// <summary>
        /// Unlike the later steps, this one does not check the current status before importing.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis ImportiereDatei(ServerParameter serverParameter, string dateiname)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);

                // Throws ErgebnisFehler when no record exists for the name; the catch below turns
                // that into the error result.
                var letzerImportierterBrik = _ErmittleImportierteDatei(serverParameter, dateiname);

                return _ImportiereDatei(serverParameter, dateiname, letzerImportierterBrik);
            }
            catch (Exception ex)
            {
                return _BehandleException(serverParameter, ex);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<AutoBridge> PruefeUndErgaenzeImportierteDaten(ServerParameter serverParameter, string dateiname)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);

                var letzerImportierterBrik = _ErmittleImportierteDatei(serverParameter, dateiname);

                // A null result is treated like a failure and reported with the generic "undefined
                // error" text.
                var loescheErgebnis = _BrieImportPruefer.PruefeUndAktualisiereDaten(serverParameter, letzerImportierterBrik.brik_key_brik);
                if(loescheErgebnis == null || !loescheErgebnis.Erfolgreich())
                {
                    return Ergebnis<AutoBridge>.Fehlschlag(loescheErgebnis == null ? new FehlerObjekt(_WinWaResourcenManager["Undefinierter_Fehler_aufgetreten"]) : loescheErgebnis.Fehler, null);
                }

                // The status is saved as DateiGeprueft before the counters are reloaded, so the
                // returned data already carries the new status.
                var ergebnis = _AktualisiereBrikStatus(serverParameter, letzerImportierterBrik, ImportStatus.DateiGeprueft);
                if (ergebnis == null || !ergebnis.Erfolgreich())
                {
                    return Ergebnis<AutoBridge>.Fehlschlag(ergebnis == null ? new FehlerObjekt(_WinWaResourcenManager["Undefinierter_Fehler_aufgetreten"]) : ergebnis.Fehler, null);
                }

                // Replaces the local record with a fresh one built by the mapper from the record
                // key, so the returned counters reflect what the check wrote.
                letzerImportierterBrik = _WerteImportierteDatenAus(serverParameter, letzerImportierterBrik);

                return Ergebnis<AutoBridge>.Erfolg(_WandleBrikZuAutoBridge(letzerImportierterBrik));
            }
            catch (Exception ex)
            {
                return _BehandleTypedException<AutoBridge>(serverParameter, ex);
            }
        }
        
        /// <summary>
        /// Accepts only DateiGeprueft as the starting status. StammdatenImportiert returns success
        /// without doing anything, so a repeated call is harmless. IstImportiert and every other
        /// status return an error.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis StammdatenAnlegen(ServerParameter serverParameter, string dateiname)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);

                var letzerImportierterBrik = _ErmittleImportierteDatei(serverParameter, dateiname);

                if (letzerImportierterBrik.brik_importstatus == (byte)ImportStatus.IstImportiert)
                {
                    return Ergebnis.Fehlschlag(_WinWaResourcenManager["DateiWurdeBereitsImportiert"]);
                }

                if (letzerImportierterBrik.brik_importstatus == (byte)ImportStatus.StammdatenImportiert)
                {
                    return Ergebnis.Erfolg();
                }

                if (letzerImportierterBrik.brik_importstatus != (byte)ImportStatus.DateiGeprueft)
                {
                    return Ergebnis.Fehlschlag(_WinWaResourcenManager["EsKoennenKeineArtikelAngelegtWerden"]);
                }

                // If the master data check fails, the status stays at DateiGeprueft and the step
                // can be called again.
                var ergebnis = _BrieStammdatenPruefer.PrufeStammdatenFuerErfolgreichImportierteArtikel(serverParameter, letzerImportierterBrik.brik_key_brik);
                if (!ergebnis.Erfolgreich())
                {
                    return ergebnis;
                }

                return _AktualisiereBrikStatus(serverParameter, letzerImportierterBrik, ImportStatus.StammdatenImportiert);
            }
            catch (Exception ex)
            {
                return _BehandleException(serverParameter, ex);
            }
        }

        /// <summary>
        /// Requires status StammdatenImportiert. For example, a record still at DateiGeprueft gets
        /// the "EsKoennenKeineArtikelAngelegtWerden" error, and one at IstImportiert gets
        /// "DateiWurdeBereitsImportiert".
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<AutoBridge> ArtikelAnlegen(ServerParameter serverParameter, string dateiname)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);

                var letzerImportierterBrik = _ErmittleImportierteDatei(serverParameter, dateiname);

                if (letzerImportierterBrik.brik_importstatus == (byte)ImportStatus.IstImportiert)
                {
                    return Ergebnis<AutoBridge>.Fehlschlag(_WinWaResourcenManager["DateiWurdeBereitsImportiert"], null);
                }

                if (letzerImportierterBrik.brik_importstatus != (byte)ImportStatus.StammdatenImportiert)
                {
                    return Ergebnis<AutoBridge>.Fehlschlag(_WinWaResourcenManager["EsKoennenKeineArtikelAngelegtWerden"], null);
                }

                // The whole record is passed on, not just its key, so the article creation can
                // read the record's fields itself.
                var ergebnis = _AutoBridgeArtikelAnlageImplementation.LegeArtikelAn(serverParameter, letzerImportierterBrik);
                if (!ergebnis.Erfolgreich())
                {
                    return _GibTypedFehlermeldungZurueck<AutoBridge>(ergebnis);
                }

                // The status moves to IstImportiert only after the articles were created; a failed
                // save returns its errors and skips the rest of the method.
                var neuerStatusErgebnis = _AktualisiereBrikStatus(serverParameter, letzerImportierterBrik, ImportStatus.IstImportiert);
                if (!neuerStatusErgebnis.Erfolgreich())
                {
                    return Ergebnis<AutoBridge>.Fehlschlag(neuerStatusErgebnis.Fehler, null);
                }

                // Runs only after the final status has been saved, and uses only the server
                // parameters, not the record.
                _AmgcRefeUpdater.AktualisiereRefe(serverParameter);

                // Reloads the counters after article creation so the result shows the final
                // numbers.
                letzerImportierterBrik = _WerteImportierteDatenAus(serverParameter, letzerImportierterBrik);

                return Ergebnis<AutoBridge>.Erfolg(_WandleBrikZuAutoBridge(letzerImportierterBrik));
            }
            catch (Exception ex)
            {
                return _BehandleTypedException<AutoBridge>(serverParameter, ex);
            }
        }
       
        /// <summary>
        /// Needs only an existing record for the name, whatever its status; the export works from
        /// the record key alone.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<string> FehlerhafteDatensaetzeExportieren(ServerParameter serverParameter, string dateiname)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);

                var letzerImportierterBrik = _ErmittleImportierteDatei(serverParameter, dateiname);

                return _BriedatenExportImplementation.ExportiereFehlerhafteDatensaetze(serverParameter, letzerImportierterBrik.brik_key_brik);
            }
            catch (Exception ex)
            {
                return _BehandleTypedException<string>(serverParameter, ex);
            }
        }

        /// <summary>
        /// Takes no file name and reports on the record that _BrikImplementation returns as the
        /// latest import.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<AutoBridge> HoleLetzteAuswertungsdaten(ServerParameter serverParameter)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
                return Ergebnis<AutoBridge>.Erfolg(_WandleBrikZuAutoBridge(_ErmittleLetzteImportierteDatei(serverParameter)));
            }
            catch (Exception ex)
            {
                return _BehandleTypedException<AutoBridge>(serverParameter, ex);
            }
        }

        /// <summary>
        /// The status becomes IstGeloescht only if the removal succeeded; otherwise the removal
        /// result is returned unchanged and the status stays as it was.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis Loeschen(ServerParameter serverParameter, string dateiname)
        {
            try
            {
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
                var letzerImportierterBrik = _ErmittleImportierteDatei(serverParameter, dateiname);

                // The delete step receives the record itself, not just its key.
                var loescheErgebnis = _AutoBridgeLoescher.Loesche(serverParameter, letzerImportierterBrik);
                if (loescheErgebnis.Erfolgreich())
                {
                    return _AktualisiereBrikStatus(serverParameter, letzerImportierterBrik, ImportStatus.IstGeloescht);
                }

                return loescheErgebnis;
            }
            catch (Exception ex)
            {
                return _BehandleException(serverParameter, ex);
            }
        }

        #endregion // IAutoBridgeService Implementierung

        #region Fehlerbehandlung

        /// <summary>
        /// Turns a missing latest record into an ErgebnisFehler, so callers can rely on a non-null
        /// result.
        /// </summary>
        private Brik _ErmittleLetzteImportierteDatei(ServerParameter serverParameter)
        {
            var letzerImportierterBrik = _BrikImplementation.ErmittleLetzteImportierteDatei(serverParameter);
            if (letzerImportierterBrik == null)
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["DateiIstNichtVorhandenBitteErneutHochladen"]);
            }

            return letzerImportierterBrik;
        }

        /// <summary>
        /// Same rule as above, but looks the record up by the bare file name taken from the given
        /// path.
        /// </summary>
        private Brik _ErmittleImportierteDatei(ServerParameter serverParameter, string dateiname)
        {
            var letzerImportierterBrik = _BrikImplementation.ErmittleImportierteDatei(serverParameter, Path.GetFileName(dateiname));
            if (letzerImportierterBrik == null)
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["DateiIstNichtVorhandenBitteErneutHochladen"]);
            }

            return letzerImportierterBrik;
        }

        #endregion // Fehlerbehandlung

        #region Importierung

        /// <summary>
        /// Collects the import errors in one error object. The status is set to DateiImportiert
        /// only if the import had no errors, and a failed status save adds its errors to the same
        /// object, so the caller gets one combined failure.
        /// </summary>
        private Ergebnis _ImportiereDatei(ServerParameter serverParameter, string dateiname, Brik brik)
        {
            string vollstaendigerDateiname = _ErstelleDateinameMitPfad(serverParameter, dateiname);

            var importFehler = _BriDateiImportierer.Importiere(serverParameter, vollstaendigerDateiname, brik.brik_key_brik);

            if (!importFehler.HatFehler())
            {
                var neuerStatusErgebnis = _AktualisiereBrikStatus(serverParameter, brik, ImportStatus.DateiImportiert);
                if (!neuerStatusErgebnis.Erfolgreich())
                    importFehler.AddRange(neuerStatusErgebnis.Fehler);
            }

            if (!importFehler.HatFehler())
            {
                return Ergebnis.Erfolg();
            }

            return Ergebnis.Fehlschlag(importFehler);
        }

        /// <summary>
        /// Changes the status on the passed record before saving it. The caller's object therefore
        /// holds the new value even when Speichere reports errors.
        /// </summary>
        private Ergebnis _AktualisiereBrikStatus(ServerParameter serverParameter, Brik brik, ImportStatus neuerStatus)
        {
            brik.brik_importstatus = (byte)neuerStatus;
            var fehler = _BrikImplementation.Speichere(serverParameter, brik);

            if (!fehler.HatFehler())
            {
                return Ergebnis.Erfolg();
            }

            return Ergebnis.Fehlschlag(fehler);
        }

        /// <summary>
        /// The key is the only thing used from the passed record; the result is a separate record
        /// rebuilt by the mapper.
        /// </summary>
        private Brik _WerteImportierteDatenAus(ServerParameter serverParameter, Brik brik)
        {
            return Mapper.AktualisiereBrik(serverParameter, brik.brik_key_brik);
        }

        #endregion // Importierung

        #region Dateihandling

        /// <summary>
        /// Saves a header record first, then reads it back by file name, because only the stored
        /// version is returned with its saved values. If the read-back finds nothing, the result is
        /// a failure that carries an AutoBridge built from an empty record.
        /// </summary>
        private Ergebnis<AutoBridge> _SpeichereImportdatei(ServerParameter serverParameter, string dateiname, byte[] csvDateiInhalt)
        {
            var fehler = _SpeichereBridgeAutoImportKopf(serverParameter, dateiname);
            if (fehler.HatFehler())
            {
                // A failed header save is reported as an unexpected error, and no file is written.
                return Ergebnis<AutoBridge>.UnerwarteterFehler(fehler);
            }

            var neuesterBrikSatz = _BrikImplementation.ErmittleImportierteDatei(serverParameter, Path.GetFileName(dateiname));
            if (neuesterBrikSatz == null)
            {
                return Ergebnis<AutoBridge>.Fehlschlag(_WinWaResourcenManager["DieDateiKonnteNichtGespeichertUndNichtGeladenWerden"], _WandleBrikZuAutoBridge(new Brik()));
            }

            // The file is written only after the header record is known to exist.
            _KopiereDateiInsTransferVerzeichnis(serverParameter, dateiname, csvDateiInhalt);

            return Ergebnis<AutoBridge>.Erfolg(_WandleBrikZuAutoBridge(neuesterBrikSatz));
        }

        private void _KopiereDateiInsTransferVerzeichnis(ServerParameter serverParameter, string dateiname, byte[] csvDateiInhaltZuImportieren)
        {
            string vollstaendigerDateiname = _ErstelleDateinameMitPfad(serverParameter, dateiname);

            _DateiBasisOperationen.SchreibeByteArrayInDatei(vollstaendigerDateiname, csvDateiInhaltZuImportieren);
        }

        /// <summary>
        /// Builds transfer path, then "Standardbridge", then the bare file name. For example, a
        /// transfer path "D:\t" and the name "x\a.csv" give "D:\t\Standardbridge\a.csv", assuming
        /// FuegeZusammen joins paths in the usual way. Both directories are created on every call
        /// before the path is returned.
        /// </summary>
        private string _ErstelleDateinameMitPfad(ServerParameter serverParameter, string dateiname)
        {
            string pfad = _ErmittleTransferPfad(serverParameter);

            // The subfolder is fixed, so every upload lands in one directory and the same file
            // name overwrites the earlier file.
            string pfadStandardbridge = _DateiBasisOperationen.FuegeZusammen(pfad, "Standardbridge");
            _DateiBasisOperationen.ErstelleVerzeichnis(pfadStandardbridge);

            return _DateiBasisOperationen.FuegeZusammen(pfadStandardbridge, Path.GetFileName(dateiname));
        }

        /// <summary>
        /// A null or empty option value stops the operation with an ErgebnisFehler. Otherwise the
        /// directory is created before its path is returned.
        /// </summary>
        private string _ErmittleTransferPfad(ServerParameter serverParameter)
        {
            // The default string.Empty makes a missing option fall into the same check as an empty
            // one.
            string transferpfad = _OptiService.HoleStringWertMitDefault(serverParameter, 5002, string.Empty);
            if (string.IsNullOrEmpty(transferpfad))
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["KeinTransferpfadvorhanden"]);
            }

            _DateiBasisOperationen.ErstelleVerzeichnis(transferpfad);
            return transferpfad;
        }

        #endregion //Dateihandling

        #region interne Verwendung

        /// <summary>
        /// Stores only the client, bare file name, editor, current time and the Neu element status.
        /// All counters and the import status are left at whatever a new Brik starts with.
        /// </summary>
        private FehlerObjekt _SpeichereBridgeAutoImportKopf(ServerParameter serverParameter, string dateiname)
        {
            Brik brik = new Brik
            {
                brik_mandant = serverParameter.Mandant,
                brik_dateiname = Path.GetFileName(dateiname),
                brik_editor = (int)serverParameter.Editor,
                brik_editdat = DateTime.Now,
                Status = ElementStatus.Neu
            };

            return _BrikImplementation.Speichere(serverParameter, brik);
        }

        /// <summary>
        /// Copies the counters and the import status field by field into the AutoBridge returned to
        /// the client; the record key is not copied.
        /// </summary>
        private AutoBridge _WandleBrikZuAutoBridge(Brik brik)
        {
            return new AutoBridge
            {
                Mandant = brik.Mandant,
                AnzahlArtikel = brik.brik_anzahl_artikel,
                AnzahlArtikelPlusGroesse = brik.brik_anzahl_artikel_plus_groesse,
                AnzahlBilder = brik.brik_anzahl_bilder,
                AnzahlDatensaetze = brik.brik_anzahl_datensaetze,
                AnzahlHersteller = brik.brik_anzahl_hersteller,
                BestandEkBruttoWert = brik.brik_bestand_ek_brutto_wert,
                BestandEkNettoWert = brik.brik_bestand_ek_netto_wert,
                BestandMenge = brik.brik_bestand_menge,
                BestandVkReduWert = brik.brik_bestand_vk_redu_wert,
                BestandVkSollWert = brik.brik_bestand_vk_soll_wert,
                Dateiname = brik.brik_dateiname,
                FehlerhafteGtins = brik.brik_anzahl_fehlerhafte_gtins,
                FehlerhaftePositionen = brik.brik_anzahl_fehlerhafte_positionen,
                OhneEkBrutto = brik.brik_anzahl_ohne_ek_brutto,
                OhneGroesse = brik.brik_anzahl_ohne_groesse,
                OhneHersteller = brik.brik_anzahl_ohne_hersteller,
                OhneSaison = brik.brik_anzahl_ohne_saison,
                OhneVkSoll = brik.brik_anzahl_ohne_vk_soll,
                OhneWg = brik.brik_anzahl_ohne_wg,
                AnzahlBereitsErstellteArtikel = brik.brik_anzahl_bereits_erstellte_artikel,
                BrikImportstatus = brik.brik_importstatus

            };
        }

        #endregion // interne Verwendung
    }
}
