/*
 * Deletes a price label's assignment records from the database, then detaches the label from the
 * access points of a branch in the background. Each public entry first checks its arguments and
 * stores them in instance fields, and the later steps read those fields, so the steps must run in
 * that order. HebeAuf and HebeAufFallsVorhanden differ only in whether a missing assignment is
 * reported. LoescheZuordnung deletes without touching access points, and
 * HebeEitiketteInAccessPointsAuf only starts the access point update. Messages are collected in
 * one FehlerObjekt that is returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen
{
    /// <summary>
    /// Exceptions that escape an operation are returned to the WCF client with their details
    /// included in the fault.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class EpAufhebungImplementation : IEpAufhebungService
    {
        private readonly IEpzaService _EpzaService;
        private readonly IEpAufheber _Aufheber;
        private readonly IEpapErmittler _EpapErmittler;
        /// <summary>
        /// Set on each call by _UebernehmeParameter and read by every later step, including the
        /// background access point update, which may still run after the call has returned.
        /// </summary>
        private ServerParameter _ServerParameter;
        private string _EtikettenId;
        /// <summary>
        /// Filled only by _ExistiertEineZuordnung. _Ermittle takes the branch key from its first
        /// entry when no positive key was passed.
        /// </summary>
        private IList<Epza> _Zuordnungen;
        /// <summary>
        /// Recreated at the start of every public call. The background update can still add
        /// messages to it after it has been returned.
        /// </summary>
        private FehlerObjekt _Fehler;
        private int _KeyFili;
        private List<Filterkriterium> _FilterFuerZuordnung;
        private readonly ITaskRunner _TaskRunner;

        /// <summary>
        /// Parameterless constructor for service hosting; it passes the concrete collaborators to
        /// the injecting constructor.
        /// </summary>
        public EpAufhebungImplementation() : this(new EpzaImplementation(), new EpAufheber(), new EpapErmittler(),
            new TaskRunnerAsync())
        {
        }

        public EpAufhebungImplementation(IEpzaService epzaService, IEpAufheber aufheber, IEpapErmittler epapErmittler,
            ITaskRunner taskRunner)
        {
            _EpzaService = epzaService;
            _Aufheber = aufheber;
            _EpapErmittler = epapErmittler;
            _TaskRunner = taskRunner;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt HebeAuf(ServerParameter serverParameter, string etikettenId, int keyFili)
        {
            // Validation does not throw; problems are only recorded in _Fehler, and
            // _HebeZuordnungAuf checks for them.
            _PruefeParameter(serverParameter, etikettenId, keyFili);
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "HebeAuf()", "EpAufhebungImplementation", "IPOS");
            return _HebeZuordnungAuf(NichtExistierendeZuordnung.IstFehler);
        }

        public FehlerObjekt HebeAufFallsVorhanden(ServerParameter serverParameter, string etikettenId, int keyFili)
        {
            _PruefeParameter(serverParameter, etikettenId, keyFili);
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "HebeAufFallsVorhanden()", "EpAufhebungImplementation", "IPOS");
            return _HebeZuordnungAuf(NichtExistierendeZuordnung.IstKeinFehler);
        }

        /// <summary>
        /// Runs in this order: stop on validation errors, build the label filter, load the
        /// assignments, delete them, then start the access point update. Each step needs the fields
        /// set by the step before it.
        /// </summary>
        private FehlerObjekt _HebeZuordnungAuf(NichtExistierendeZuordnung nichtExistierendeZuordnung)
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "_PruefeParameter()", "EpAufhebungImplementation", "IPOS");
            if (_Fehler.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, _Fehler.ToString(), "EpAufhebungImplementation", "IPOS");
                return _Fehler;
            }

            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "_ErstelleFilterFuerZuordnung()", "EpAufhebungImplementation", "IPOS");
            _ErstelleFilterFuerZuordnung();
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "_ExistiertEineZuordnung()", "EpAufhebungImplementation", "IPOS");
            if (!_ExistiertEineZuordnung())
            {
                // When nothing is found, _ExistiertEineZuordnung has already added a message to
                // _Fehler. The IstKeinFehler mode discards it by returning a fresh, empty object.
                return _IstKeinFehler(nichtExistierendeZuordnung) ? new FehlerObjekt() : _Fehler;
            }

            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "_LoescheExistierendeZuordnung()", "EpAufhebungImplementation", "IPOS");
            _LoescheExistierendeZuordnung();
            if (_Fehler.HatFehler())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "Zuordnung konnte nicht gelöscht werden", "EpAufhebungImplementation", "IPOS");
                return _Fehler;
            }

            // Starts only after a successful deletion. The method returns _Fehler without waiting,
            // so errors from the background work can appear in it later.
            _StarteAktualisierungDerAccessPoints();

            return _Fehler;
        }

        private bool _IstKeinFehler(NichtExistierendeZuordnung nichtExistierendeZuordnung)
        {
            return nichtExistierendeZuordnung == NichtExistierendeZuordnung.IstKeinFehler;
        }

        internal void _StarteAktualisierungDerAccessPoints()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "AccessPoint aktualisieren...", _ServerParameter.UserId, "IPOS");
            // Hands the work to the task runner; the calling operation does not wait for it.
            _TaskRunner.Start(_AktualisierAccessPoints);
        }

        protected void _AktualisierAccessPoints()
        {
            // Catches everything so that a failure in the background task is logged with the label
            // id and branch key instead of going unobserved.
            try
            {
                _HebeEtikettenZuordnungAnDenAccessPointsZuAuf();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId,
                    $"EpAufhebungImplementation: _AktualisierAccessPoints Etiketten-Id: {_EtikettenId} Key-Fili: {_KeyFili}");
            }
        }

        private void _HebeEtikettenZuordnungAnDenAccessPointsZuAuf()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "EpAufhebungImplementation._Ermittle()", "EpAufhebungImplementation", "IPOS");
            var zuAktualisierendeAccessPoints = _Ermittle();
            // No access points found for the branch is not treated as an error; the update simply
            // ends.
            if (zuAktualisierendeAccessPoints == null || !(zuAktualisierendeAccessPoints.Any()))
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "Keine AccessPoints gefunden", "EpAufhebungImplementation", "IPOS");
                return;
            }
            try
            {
                foreach (var epap in zuAktualisierendeAccessPoints)
                {
                    LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE,
                        $"EpAufhebungImplementation: {epap.epap_adresse}",
                        "EpAufhebungImplementation", "IPOS");
                    LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "EpAufhebungImplementation: _Aufheber.Trenne()", "EpAufhebungImplementation",
                        "IPOS");
                    // A failure at one access point is only logged, and the loop continues with
                    // the next one.
                    FehlerObjekt fehler = _Aufheber.Trenne(_ServerParameter, _EtikettenId, epap);
                    if (fehler.HatFehler())
                    {
                        LogSchreiber.SchreibeLogEintrag(LogLevel.ERROR, fehler.ToString(), "EpAufhebungImplementation", "IPOS");
                    }
                }
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, _ServerParameter.UserId, "EpAufhebungImplementation");
                // An exception aborts the rest of the loop. Its text is added to _Fehler, which
                // the caller may already hold.
                _Fehler.Add(e.ToString());
            }
        }

        private IList<Epap> _Ermittle()
        {
            // Example: keyFili 0 and a first assignment with epza_key_fili 12 give the access
            // points of branch 12. A positive key such as 5 is used as is.
            var keyFilialeDesZuAktualisierendenAccessPoints = _KeyFili;
            try
            {
                if (_SollKeyFiliAusDenZuordnungenErmitteltWerden(keyFilialeDesZuAktualisierendenAccessPoints))
                {
                    keyFilialeDesZuAktualisierendenAccessPoints = _Zuordnungen[0].epza_key_fili;
                }
                LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, $"AccessPoint für KeyFili: {keyFilialeDesZuAktualisierendenAccessPoints}", "EpAufhebungImplementation", "IPOS");
                // ToList materialises the result here, so failures while enumerating are caught by
                // the handler below.
                return _EpapErmittler.HoleFuer(_ServerParameter, keyFilialeDesZuAktualisierendenAccessPoints)
                    .ToList();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "EpAufhebungImplementation");
                _Fehler.Add(ex.ToString());
                // On failure an empty list is returned, so the caller sees "no access points" and
                // stops.
                return new List<Epap>();
            }
        }

        private bool _SollKeyFiliAusDenZuordnungenErmitteltWerden(int keyFili)
        {
            // The key is replaced only when it is not positive and at least one assignment has
            // been loaded.
            return keyFili <= 0 && _Zuordnungen != null && _Zuordnungen.Any();
        }

        private void _LoescheExistierendeZuordnung()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "_EpzaService.LoescheFuerFilter()", "EpAufhebungImplementation", "IPOS");
            // Uses the same filter as the lookup, so it removes exactly the assignments that were
            // found.
            var ergebnis = _EpzaService.LoescheFuerFilter(_ServerParameter, _FilterFuerZuordnung);
            if (ergebnis.HatFehler())
            {
                _Fehler.AddRange(ergebnis);
            }
        }

        private bool _ExistiertEineZuordnung()
        {
            // Overwrites the list from any earlier call. The result is used both for the existence
            // check and for the branch lookup in _Ermittle.
            _Zuordnungen = _EpzaService.HoleAlleFuerFilter(_ServerParameter, _FilterFuerZuordnung).ToList();
            if (_Zuordnungen != null && _Zuordnungen.Any())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, $"{_Zuordnungen.Count} Zuordnung(en) in DB gefunden", "EpAufhebungImplementation",
                    "IPOS");
                return true;
            }

            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "Keine Zuordnungen in DB gefunden", "EpAufhebungImplementation", "IPOS");
            // The message is added even in IstKeinFehler mode; that mode then ignores _Fehler.
            _Fehler.Add(string.Format("Für das Etikett: {0} wurde keine Zuordnung gefunden", _EtikettenId));
            return false;
        }

        private void _ErstelleFilterFuerZuordnung()
        {
            // Matches assignments whose epza_barcode_etikett equals the trimmed label id.
            _FilterFuerZuordnung = Filterkriterium.FilterkriterienFuer(Filtertyp.TABELLENFILTER, Operator.Gleich, "epza_barcode_etikett", _EtikettenId);
        }

        /// <summary>
        /// Delete only: a missing assignment returns an empty error object, and no access point
        /// update is started.
        /// </summary>
        public FehlerObjekt LoescheZuordnung(ServerParameter serverParameter, string etikettenId, int keyFili)
        {
            _PruefeParameter(serverParameter, etikettenId, keyFili);
            if (_Fehler.HatFehler())
                return _Fehler;
            _ErstelleFilterFuerZuordnung();
            if (!_ExistiertEineZuordnung())
                return new FehlerObjekt();

            _LoescheExistierendeZuordnung();

            return _Fehler;
        }

        /// <summary>
        /// Starts only the access point update without loading assignments. _Ermittle then uses the
        /// passed key unless _Zuordnungen still holds entries.
        /// </summary>
        public FehlerObjekt HebeEitiketteInAccessPointsAuf(ServerParameter serverParameter, string etikettenId, int keyFili)
        {
            _PruefeParameter(serverParameter, etikettenId, keyFili);
            if (_Fehler.HatFehler())
            {
                return _Fehler;
            }

            _StarteAktualisierungDerAccessPoints();

            return _Fehler;
        }

        #region Innere Klassen

        /// <summary>
        /// Chooses whether a label without assignments counts as an error (HebeAuf) or not
        /// (HebeAufFallsVorhanden).
        /// </summary>
        private enum NichtExistierendeZuordnung
        {
            IstFehler,
            IstKeinFehler
        }

        private void _PruefeParameter(ServerParameter serverParameter, string etikettenId, int keyFili)
        {
            // A new object resets the messages from any previous call on this instance.
            _Fehler = new FehlerObjekt();
            if (serverParameter == null)
                _Fehler.Add("Keine Serverparameter bei EpAufhebungImplementation übergeben.");
            if (string.IsNullOrEmpty(etikettenId))
                _Fehler.Add("Kein Preisetikett bei EpAufhebungImplementation eingetragen.");
            // The arguments are stored even when invalid, so later logging always finds a non-null
            // ServerParameter.
            _UebernehmeParameter(serverParameter, etikettenId, keyFili);
        }

        private void _UebernehmeParameter(ServerParameter serverParameter, string etikettenId, int keyFili)
        {
            // A null argument is replaced by a default instance so that the property reads below
            // do not fail.
            _ServerParameter = serverParameter ?? new ServerParameter();
            _EtikettenId = _Trimme(etikettenId);
            _KeyFili = keyFili;
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "DbServer: " + _ServerParameter.DbServer, "EpAufhebungImplementation", "IPOS");
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "DbName: " + _ServerParameter.DbName, "EpAufhebungImplementation", "IPOS");
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "EtikettenId: " + _EtikettenId, "EpAufhebungImplementation", "IPOS");
            LogSchreiber.SchreibeLogEintrag(LogLevel.TRACE, "KeyFili: " + _KeyFili, "EpAufhebungImplementation", "IPOS");
        }

        private static string _Trimme(string etikettenId)
        {
            // Example: " A12 " becomes "A12", and null becomes an empty string.
            return etikettenId != null ? etikettenId.Trim() : string.Empty;
        }
        #endregion
    }
}
