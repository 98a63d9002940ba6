/*
 * Links a price label to an article barcode within one branch, then pushes that link to the
 * branch's access points. OrdneZu checks the inputs, looks up the article for the EAN, deletes the
 * label's stored assignment and writes a new Epza record. After that it hands the access-point
 * work to an ITaskRunner and returns. The inputs, the found article, the access-point list and the
 * error collector all sit in instance fields. Those fields are shared between the synchronous call
 * and the task started at the end. Errors from the background steps are only logged and never
 * reach OrdneZu's caller.
 */
using GlobaleDefinitionen;
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.Resourcen;
using ServerParameter = GlobaleDefinitionen.ServerParameter;

namespace ElvoNex.Implementationen
{
    /// <summary>
    /// Each OrdneZu call overwrites the per-call fields, so one instance holds the state of its
    /// most recent call only.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    public class EpZuordnungImplementation : global::GlobaleDefinitionen.IEpZuordnungService
    {
        /// <summary>
        /// The collaborators come from the constructor and are only read afterwards.
        /// </summary>
        private readonly IEpArtikelAnfrageService _ArtikelAnfrageService;
        private readonly IEpAufhebungService _AufhebungService;
        private readonly IEpZuordner _Zuordner;
        private readonly IEpzaService _EpzaService;
        private readonly IEpEtikettendatenAktualisierer _Aktualisierer;
        private readonly IEpapErmittler _EpAccessPointErmittler;
        private readonly ITaskRunner _TaskRunner;
        /// <summary>
        /// These fields are filled by _UebernehmeParameter, _ExistiertEinArtikelZumBarcode and
        /// _ErmittleAccessPoints, and read later, partly by the background task.
        /// </summary>
        private global::GlobaleDefinitionen.ServerParameter _ServerParameter;
        private string _EtikettenId;
        private string _Ean;
        private int _KeyFili;
        private EpArtikel _Artikel;
        /// <summary>
        /// Collects the errors of the synchronous part of OrdneZu. The private steps add to it, and
        /// OrdneZu checks it after each step.
        /// </summary>
        private global::GlobaleDefinitionen.FehlerObjekt _Fehler;
        private IList<Epap> _EpAccessPoints;
        /// <summary>
        /// Created on the first translation, then reused with its culture switched to the requested
        /// language.
        /// </summary>
        private IWinWaResourcenManager _Resourcen;
        /// <summary>
        /// Factory for the resource manager; it is internal so code in the same assembly can
        /// substitute another factory.
        /// </summary>
        internal Func<string, IWinWaResourcenManager> _WinWaResourcenManager = sprache => WinWaResourcenManager.ErstelleResourcenManager(sprache);

        /// <summary>
        /// Wires the default implementations, including TaskRunnerAsync, so the access-point work
        /// runs on a separate Task.
        /// </summary>
        public EpZuordnungImplementation()
            : this(new EpArtikelAnfrageImplementation(), new EpAufhebungImplementation(), new EpZuordner(), new global::Implementationen.EpzaImplementation(), new EpEtikettendatenAktualisierer(), new EpapErmittler(), new TaskRunnerAsync())
        {
        }


        /// <summary>
        /// No null checks are made; a null dependency only fails when its step first uses it.
        /// </summary>
        public EpZuordnungImplementation(IEpArtikelAnfrageService artikelAnfrageService, IEpAufhebungService aufhebungService, IEpZuordner zuordner, IEpzaService epzaService, IEpEtikettendatenAktualisierer artikelAktualisierer, IEpapErmittler epAccessPointErmittler, ITaskRunner taskRunner)
        {
            _ArtikelAnfrageService = artikelAnfrageService;
            _AufhebungService = aufhebungService;
            _Zuordner = zuordner;
            _EpzaService = epzaService;
            _Aktualisierer = artikelAktualisierer;
            _EpAccessPointErmittler = epAccessPointErmittler;
            _TaskRunner = taskRunner;
        }

        /// <summary>
        /// Returns a FehlerObjekt; if it holds no errors, the new assignment has been stored,
        /// whether or not the access-point update later succeeds.
        /// </summary>
        [System.ServiceModel.OperationBehavior(Impersonation = System.ServiceModel.ImpersonationOption.Allowed)]
        public global::GlobaleDefinitionen.FehlerObjekt OrdneZu(global::GlobaleDefinitionen.ServerParameter serverParameter, string ean, string etikettenId, int keyFili)
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EpZuordnungImplementation: OrdneZu", serverParameter.UserId);


            // A new collector per call keeps errors from an earlier call on this instance out of
            // the result.
            _Fehler = new global::GlobaleDefinitionen.FehlerObjekt();



            // This step throws on a null serverParameter, adds messages for an empty label or EAN,
            // and copies the trimmed inputs into the fields either way.
            _PruefeParameter(serverParameter, etikettenId, ean, keyFili);
            if (_Fehler.HatFehler())
            {
                return _Fehler;
            }
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EpZuordnungImplementation: Parameter OK", serverParameter.UserId);



            // On success this sets _Artikel, whose keys _SpeichereZuordnung writes into the new
            // record, so it must run before the save.
            _ExistiertEinArtikelZumBarcode();
            if (_Fehler.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EpZuordnungImplementation: Kein Artikel gefunden", serverParameter.UserId);
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, _Fehler.ToString(), serverParameter.UserId);
                return _Fehler;
            }
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EpZuordnungImplementation: Artikel existiert", serverParameter.UserId);


            // Deletes the old assignment and only then saves the new one.
            _AktualisiereZuordnung();
            if (_Fehler.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EpZuordnungImplementation: Probleme bei der Zuordnungsaktualisierung", serverParameter.UserId);
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, _Fehler.ToString(), serverParameter.UserId);
                return _Fehler;

    }
           LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EpZuordnungImplementation: Zuordnung geschrieben", serverParameter.UserId);

            // With TaskRunnerAsync this returns at once and the update continues after OrdneZu has
            // returned; with TaskRunnerDirekt it finishes first.
            _StarteAktualisierungDerAccessPoints();

            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EpZuordnungImplementation: Nach _StarteAktualisierungDerAccessPoints()", serverParameter.UserId);

            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "Ergebnis von OrdneZu(): " + _Fehler.ToString(), serverParameter.UserId);


            return _Fehler;
        }

        /// <summary>
        /// Passes the update as a delegate; it then reads the instance fields set by this call.
        /// </summary>
        private void _StarteAktualisierungDerAccessPoints()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "AccessPoint aktualisieren...", _ServerParameter.UserId); 
            _TaskRunner.Start(_AktualisierAccessPoints);
        }

        /// <summary>
        /// Waits half a second, then runs the update. Exceptions are caught and logged with label,
        /// EAN and branch key, because nothing awaits the task that runs this.
        /// </summary>
        protected void _AktualisierAccessPoints()
        {
            try
            {
                System.Threading.Thread.Sleep(500);
                _OrdneEtiketteDenAccessPointsZu();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, $"EpZuordnungImplementation: AktualisiereArtikelInSmartESL Etiketten-Id: {_EtikettenId} Barcode: {_Ean} Key-Fili: {_KeyFili}");
            }
        }

        /// <summary>
        /// Runs four steps in order: load access points, release the label on them, link label and
        /// EAN on each, and refresh the EAN's data. It stops at the first step that reports an
        /// error and logs it as a warning. Linking and refreshing read _EpAccessPoints, so loading
        /// must come first.
        /// </summary>
        private void _OrdneEtiketteDenAccessPointsZu()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, "_ErmittleAccessPoints()", _ServerParameter.UserId);
            var fehlerObjekt = _ErmittleAccessPoints();
            if (fehlerObjekt.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, fehlerObjekt.ToString(), _ServerParameter.UserId);
                return;
            }

            LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, "_HebeEtiketteVomAccessPointsAuf()", _ServerParameter.UserId);
            fehlerObjekt = _HebeEtiketteVomAccessPointsAuf();
            if (fehlerObjekt.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, fehlerObjekt.ToString(), _ServerParameter.UserId);
                return;
            }

            // A half-second pause separates the release from the new link.
            System.Threading.Thread.Sleep(500);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, "_VerbindeEtikettUndBarcode()", _ServerParameter.UserId);
            fehlerObjekt = _VerbindeEtikettUndBarcode();
            if (fehlerObjekt.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, fehlerObjekt.ToString(), _ServerParameter.UserId);
                return;
            }

            LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, "_AktualisiereAlleAccessPoints()", _ServerParameter.UserId);
            fehlerObjekt = _AktualisiereAlleAccessPoints();
            if (fehlerObjekt.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, fehlerObjekt.ToString(), _ServerParameter.UserId);
            }
        }

        /// <summary>
        /// Release is keyed by label id and branch key, not by the loaded access-point list.
        /// </summary>
        private FehlerObjekt _HebeEtiketteVomAccessPointsAuf()
        {
            return _AufhebungService.HebeEitiketteInAccessPointsAuf(_ServerParameter, _EtikettenId, _KeyFili);
        }

        /// <summary>
        /// Sends the data for the EAN to the access points loaded by _ErmittleAccessPoints.
        /// </summary>
        private FehlerObjekt _AktualisiereAlleAccessPoints()
        {
            return _Aktualisierer.AktualisiereFuerEan(_ServerParameter, _Ean, _EpAccessPoints);
        }

        /// <summary>
        /// The save runs only if the delete reported no error; otherwise nothing is written and the
        /// delete errors stay in _Fehler.
        /// </summary>
        private void _AktualisiereZuordnung()
        {
            _LoescheZuordnung();
            if (_Fehler.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, _Fehler.ToString(), _ServerParameter.UserId);
                return;
            }
            LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, $"EpZuordnungImplementation: _AktualisiereZuordnung() Etiketten-Id: {_EtikettenId} Barcode: {_Ean} Key-Fili: {_KeyFili}", _ServerParameter.UserId);
            _SpeichereZuordnung();
        }

        /// <summary>
        /// Delete errors are merged into _Fehler so that OrdneZu sees them.
        /// </summary>
        private void _LoescheZuordnung()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "alte Zuordnung löschen...", _ServerParameter.UserId);
            var fehlerObjekt = _AufhebungService.LoescheZuordnung(_ServerParameter, _EtikettenId, _KeyFili);
            if (fehlerObjekt.HatFehler())
            {
                _Fehler.AddRange(fehlerObjekt);
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, fehlerObjekt.ToString(), _ServerParameter.UserId);
            }
        }

        /// <summary>
        /// Builds the record from the label id, the EAN, three keys of the found article and the
        /// branch key. The record is marked as new and passed to the Epza service. Save errors are
        /// merged into _Fehler.
        /// </summary>
        private void _SpeichereZuordnung()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "neue Zuordnung speichern...", _ServerParameter.UserId);
            global::GlobaleDefinitionen.Epza epza = new global::GlobaleDefinitionen.Epza
                                            {
                                                epza_barcode_etikett = _EtikettenId,
                                                epza_barcode_artikel = _Ean,
                                                epza_key_agru = _Artikel.KeyAgru,
                                                epza_key_aaus = _Artikel.KeyAaus,
                                                epza_pos_ref = _Artikel.PosRef,
                                                epza_key_fili = _KeyFili,
                                                Status = ElementStatus.Neu
                                            };

            var fehlerObjekt = _EpzaService.Speichere(_ServerParameter, epza);
            if (fehlerObjekt.HatFehler())
            {
                _Fehler.AddRange(fehlerObjekt);
                LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, fehlerObjekt.ToString(), _ServerParameter.UserId);
            }
        }

        /// <summary>
        /// A null or empty list yields an empty result without calls. Otherwise every access point
        /// gets a Verbinde call; errors from all calls are accumulated, and the loop does not stop
        /// on one.
        /// </summary>
        private FehlerObjekt _VerbindeEtikettUndBarcode()
        {
            FehlerObjekt result = new FehlerObjekt();
            if (_EpAccessPoints == null || !_EpAccessPoints.Any())
            {
                return result;
            }
            foreach (Epap epAccessPoint in _EpAccessPoints)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "Verbinde Etikett: " + _EtikettenId + " mit EAN: " + _Ean, _ServerParameter.UserId);
                result.AddRange(_Zuordner.Verbinde(_ServerParameter, _EtikettenId, _Ean, epAccessPoint));
            }
            return result;
        }

        /// <summary>
        /// If the lookup returns null or an article that fails IstGueltig, a translated message
        /// with the EAN inserted into the text is added to _Fehler. _Artikel is assigned only when
        /// the article is valid.
        /// </summary>
        private void _ExistiertEinArtikelZumBarcode()
        {
            var artikel = _ArtikelAnfrageService.HoleArtikelFuer(_ServerParameter, _Ean);
            if (artikel == null || !artikel.IstGueltig())
            {
                _Fehler.Add(string.Format(_Uebersetze(_ServerParameter.Sprache, "EsWurdeKeinArtikelZumBarcodeGefunden"), _Ean));
            }
            else
            {
                _Artikel = artikel;
            }
        }

        /// <summary>
        /// If the lookup throws, the exception text becomes an error entry and the list is set to
        /// empty, so _EpAccessPoints is never null after this call. An empty list is reported as an
        /// error too, so the background sequence ends here when the branch has no access points.
        /// Only the first access point's address is logged.
        /// </summary>
        private FehlerObjekt _ErmittleAccessPoints()
        {
            FehlerObjekt result = new FehlerObjekt();
            try
            {
                _EpAccessPoints = _EpAccessPointErmittler.HoleFuer(_ServerParameter, _KeyFili).ToList();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "EpAufhebungImplementation");
                result.Add(ex.ToString());
                _EpAccessPoints = new List<Epap>();
            }
            if (_EpAccessPoints.Any())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EpZuordnungImplementation: " + _EpAccessPoints[0].epap_adresse, _ServerParameter.UserId);
            }
            else
            {
                result.Add("Keine AccessPoints gefunden");
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "Keine Accecsspoints gefunden", _ServerParameter.UserId);
            }
            return result;
        }

        /// <summary>
        /// A null serverParameter throws instead of returning an error. An empty label and an empty
        /// EAN are each reported, so both messages can appear together. The emptiness checks use
        /// the untrimmed values, so a whitespace-only value passes and is stored as an empty
        /// string.
        /// </summary>
        private void _PruefeParameter(global::GlobaleDefinitionen.ServerParameter serverParameter, string etikettenId, string ean, int keyFili)
        {
            if (serverParameter == null)
            {
                throw new Exception("Vorgang konnte nicht durch geführt werden.");
            }
            if (string.IsNullOrEmpty(etikettenId))
            {
                _Fehler.Add(_Uebersetze(serverParameter.Sprache, "KeinPreisetikettFuerDieZuordnungEingetragen"));
            }
            if (string.IsNullOrEmpty(ean))
            {
                _Fehler.Add(_Uebersetze(serverParameter.Sprache, "KeinBarcodeFuerDieZuordnungEingetragen"));
            }
            _UebernehmeParameter(serverParameter, etikettenId, ean, keyFili);
        }

        private void _UebernehmeParameter(global::GlobaleDefinitionen.ServerParameter serverParameter, string etikettenId, string ean, int keyFili)
        {
            // Values are copied even when validation has added errors.
            _ServerParameter = serverParameter ?? new global::GlobaleDefinitionen.ServerParameter();
            _EtikettenId = _Trimme(etikettenId);
            _Ean = _Trimme(ean);
            _KeyFili = keyFili;

            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "DbServer: " + _ServerParameter.DbServer, _ServerParameter.UserId);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "DbName: " + _ServerParameter.DbName, _ServerParameter.UserId);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "EtikettenId: " + _EtikettenId, _ServerParameter.UserId);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "ArtikelEan: " + _Ean, _ServerParameter.UserId);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "KeyFili: " + _KeyFili, _ServerParameter.UserId);

        }

        /// <summary>
        /// Null becomes an empty string and other values lose surrounding whitespace, for example "
        /// ABC " becomes "ABC".
        /// </summary>
        private static string _Trimme(string str)
        {
            if (str != null)
            {
                return str.Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// The first call creates the manager for the given language; later calls switch its
        /// culture, then look up the text for the key.
        /// </summary>
        private string _Uebersetze(string sprache, string schluessel)
        {
            if (_Resourcen == null)
            {
                _Resourcen = _WinWaResourcenManager(sprache);
            }
            else
            {
                _Resourcen.SetzeKulturAusSprache(sprache);
            }
            return _Resourcen[schluessel];
        }
    }
}
