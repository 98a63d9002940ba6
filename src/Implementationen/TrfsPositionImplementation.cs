/*
 * Serves transfer-receipt positions to service callers: it reads them through the mapper, sets
 * each position's status text from the resource manager, and books transfers, returns and
 * cancellations through the booker. Each public booking method wraps a private worker that calls
 * the booker and, only when the booker reports no error, reloads the booked positions from the
 * mapper in blocks of 50 and appends them to the result. Errors are logged and turned into an
 * error object in the result rather than thrown, though HoleTransferPositionFuer rethrows what it
 * catches. The asynchronous booking checks its parameters, hands the work to the task runner and
 * returns at once; failures there are recorded on the request-log entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen;
using ElvoNex.Implementationen.Artikelverwaltung.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class TrfsPositionImplementation: ImplementationenBasis<TrfsPosition, ITrfsPositionMapper>, ITrfsPositionService
    {
        /// <summary>
        /// Block size for reloading positions after a booking: 120 positions give three mapper
        /// calls, with 50, 50 and 20 positions.
        /// </summary>
        private const int _Block = 50;
        private readonly ITransfereingangBucher _TransfereingangBucher;
        private readonly ITaskRunner _TaskRunner;

        private readonly IWinWaResourcenManager _WinWaResourcenManager;

        /// <summary>
        /// Wires the default mapper, booker, asynchronous task runner and resource manager; the
        /// base receives only the mapper.
        /// </summary>
        public TrfsPositionImplementation()
            : this(
                new TrfsPositionMapper(), new TransfereingangBucher(), new TaskRunnerAsync(),
                new WinWaResourcenManager())
        {
        }

        /// <summary>
        /// Injects all four collaborators; unlike the session-factory overloads, the base gets no
        /// session factory here.
        /// </summary>
        public TrfsPositionImplementation(ITrfsPositionMapper mapper, ITransfereingangBucher transfereingangBucher,
            ITaskRunner taskRunner, IWinWaResourcenManager winWaResourcenManager) : base(mapper)
        {
            _TransfereingangBucher = transfereingangBucher;
            _TaskRunner = taskRunner;
            _WinWaResourcenManager = winWaResourcenManager;
        }

        /// <summary>
        /// Session-factory variant that creates a default booker and resource manager.
        /// </summary>
        public TrfsPositionImplementation(ITrfsPositionMapper mapper, IDbSessionFactory sessionFactory)
            : this(mapper, sessionFactory, new TransfereingangBucher(), new WinWaResourcenManager())
        {
        }

        public TrfsPositionImplementation(ITrfsPositionMapper mapper, IDbSessionFactory sessionFactory,
            ITransfereingangBucher transfereingangBucher, IWinWaResourcenManager winWaResourcenManager)
            : base(mapper, sessionFactory)
        {
            _TransfereingangBucher = transfereingangBucher;
            // On this path the task runner cannot be injected; it is always a TaskRunnerAsync.
            _TaskRunner = new TaskRunnerAsync();
            _WinWaResourcenManager = winWaResourcenManager;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public TransfereingangBuchungsergebnis HoleTransferPositionFuer(ServerParameter serverParameter,
            string belegnummer)
        {
            try
            {
                // Filters only by document number; every other filter field keeps its default.
                var filterParameter = new TrfsAuswahlFilterParameter {Belegnummer = belegnummer};
                // The called method catches its own exceptions and reports them in the result's
                // Fehler, so lookup errors normally arrive there rather than in the catch below.
                return HoleAlleFuerFilterSuchParameter(serverParameter, filterParameter);
            }
            catch (Exception exception)
            {
                // serverParameter may be null here; the user id is then logged as empty.
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                throw;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<TrfsPosition> HoleTransferPositionenFuer(ServerParameter serverParameter,
            List<string> belegnummern)
        {
            // Created before the try so the catch has something to return: an empty collection if
            // the mapper call threw.
            var positionen = new ObservableCollection<TrfsPosition>();
            try
            {
                positionen = Mapper.HoleAlleTransferPositionenFuer(serverParameter, belegnummern);
                _UebersetzeTexteFuerStatus(positionen);
                return positionen;
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                // The exception is only logged; the return is empty if the mapper threw, or the
                // mapper's collection with status texts set for only some positions if translation
                // threw.
                return positionen;
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public TransfereingangBuchungsergebnis HoleAlleFuerFilterSuchParameter(ServerParameter serverParameter,
            TrfsAuswahlFilterParameter auswahlFilterParameter)
        {
            // Created before the try, with an empty error object, so both paths return the same
            // kind of result.
            var buchungsergebnis = _ErstelleNeuesTransfereingangBuchungsergebnis();
            try
            {
                buchungsergebnis.TrfsPositionen = Mapper.HoleAlleTransferPositionenFuer(serverParameter, auswahlFilterParameter);
                _UebersetzeTexteFuerStatus(buchungsergebnis.TrfsPositionen);
                return buchungsergebnis;
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                // Marks the result as failed with a fixed text; TrfsPositionen may already hold
                // the mapper's rows if only the translation failed.
                buchungsergebnis.Fehler = new FehlerObjekt("Fehler");
                return buchungsergebnis;
            }
        }

        /// <summary>
        /// Each result starts with a fresh, empty FehlerObjekt, so HatFehler can be called on it
        /// directly; the booking catch blocks replace it with one that carries a message.
        /// </summary>
        private TransfereingangBuchungsergebnis _ErstelleNeuesTransfereingangBuchungsergebnis()
        {
            return new TransfereingangBuchungsergebnis
                {
                    Fehler = new FehlerObjekt()
                };
        }

        /// <summary>
        /// Uses the string form of each position's StatusTransfer as the resource key for its
        /// display text TrfsStatus; a null list is ignored, and any earlier TrfsStatus is
        /// overwritten.
        /// </summary>
        private void _UebersetzeTexteFuerStatus(IEnumerable<TrfsPosition> liste)
        {
            if (liste == null)
                return;
            foreach (var element in liste)
            {
                element.TrfsStatus = _WinWaResourcenManager[element.StatusTransfer.ToString()];
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public TransfereingangBuchungsergebnis BucheTransferRetoure(ServerParameter serverParameter,
            IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            try
            {
                // Booker errors come back in Fehler rather than as exceptions; they are logged
                // here and the result is returned unchanged.
                var buchungsergebnis = _BucheTransferRetoure(serverParameter, positionen, buchungsEinstellungen);
                if (buchungsergebnis.Fehler.HatFehler())
                {
                    LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, buchungsergebnis.Fehler);
                }
                return buchungsergebnis;
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId,
                    "TrfsPositionImplementation: BucheTransferRetoure");
                // A fresh result is returned, so positions from a partly finished booking are not
                // passed on after an exception; the message comes from the resource key
                // VorgangFehlgeschlagen.
                var fehlerergebnis = _ErstelleNeuesTransfereingangBuchungsergebnis();
                fehlerergebnis.Fehler = new FehlerObjekt(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
                return fehlerergebnis;
            }
        }

        private TransfereingangBuchungsergebnis _BucheTransferRetoure(ServerParameter serverParameter,
            IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            // The booker runs first; positions are reloaded only after it reports success.
            var buchungsergebnis = _TransfereingangBucher.BucheTransferRetoure(serverParameter, positionen,
                buchungsEinstellungen);
            // On a booker error nothing is reloaded, and TrfsPositionen holds only what the booker
            // put there.
            if (buchungsergebnis.Fehler.HatFehler())
                return buchungsergebnis;

            // Appends freshly read rows for the booked positions to the booker's result, then sets
            // status texts on the whole list, including any positions the booker had already
            // added.
            _LadeTransfereingang(serverParameter, positionen, buchungsergebnis);
            _UebersetzeTexteFuerStatus(buchungsergebnis.TrfsPositionen);
            return buchungsergebnis;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public TransfereingangBuchungsergebnis BucheTransferStornos(ServerParameter serverParameter,
            IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen,
            TrfsStornoTypEnum stornoTyp)
        {
            try
            {
                // Same flow as BucheTransferRetoure, with the cancellation type passed on to the
                // booker.
                var buchungsergebnis = _BucheTransferStornos(serverParameter, positionen, buchungsEinstellungen,
                    stornoTyp);
                if (buchungsergebnis.Fehler.HatFehler())
                {
                    LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, buchungsergebnis.Fehler);
                }
                return buchungsergebnis;
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId,
                    "TrfsPositionImplementation: BucheTransferStornos");
                var stornoergebnis = _ErstelleNeuesTransfereingangBuchungsergebnis();
                stornoergebnis.Fehler = new FehlerObjekt(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
                return stornoergebnis;
            }
        }

        private TransfereingangBuchungsergebnis _BucheTransferStornos(ServerParameter serverParameter,
            IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen, TrfsStornoTypEnum stornoTyp)
        {
            // The cancellation type is passed through unchanged; reloading and translation then
            // follow as for returns.
            var buchungsergebnis = _TransfereingangBucher.BucheTransferStornos(serverParameter, positionen,
                buchungsEinstellungen, stornoTyp);
            if (buchungsergebnis.Fehler.HatFehler())
                return buchungsergebnis;

            _LadeTransfereingang(serverParameter, positionen, buchungsergebnis);
            _UebersetzeTexteFuerStatus(buchungsergebnis.TrfsPositionen);
            return buchungsergebnis;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public TransfereingangBuchungsergebnis BucheTransfers(ServerParameter serverParameter,
            IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            try
            {
                // Same error handling as the other booking methods: errors in the result are
                // logged, and exceptions become a fresh failed result.
                var buchungsergebnis = _BucheTransfers(serverParameter, positionen, buchungsEinstellungen);
                if (buchungsergebnis.Fehler.HatFehler())
                {
                    LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, buchungsergebnis.Fehler);
                }
                return buchungsergebnis;
            }
            catch (Exception exception)
            {
                LogSchreiber.SchreibeException(exception, serverParameter == null ? string.Empty : serverParameter.UserId,
                    "TrfsPositionImplementation: BucheTransfers");
                var fehlerergebnis = _ErstelleNeuesTransfereingangBuchungsergebnis();
                fehlerergebnis.Fehler = new FehlerObjekt(_WinWaResourcenManager["VorgangFehlgeschlagen"]);
                return fehlerergebnis;
            }
        }

        private TransfereingangBuchungsergebnis _BucheTransfers(ServerParameter serverParameter,
            IList<TrfsPosition> positionen, TrfsBuchnungsEinstellungen buchungsEinstellungen)
        {
            var buchungsergebnis = _TransfereingangBucher.BucheTransfers(serverParameter, positionen,
                buchungsEinstellungen);
            if (buchungsergebnis.Fehler.HatFehler())
                return buchungsergebnis;

            _LadeTransfereingang(serverParameter, positionen, buchungsergebnis);
            _UebersetzeTexteFuerStatus(buchungsergebnis.TrfsPositionen);
            return buchungsergebnis;
        }

        /// <summary>
        /// Walks positionen in consecutive slices of _Block: for 120 positions, i takes the values
        /// 0, 50 and 100, giving slices 0–49, 50–99 and 100–119. An empty list causes no mapper
        /// call. A failing slice adds errors but the loop goes on, so the result can hold rows from
        /// the other slices next to the errors.
        /// </summary>
        private void _LadeTransfereingang(ServerParameter serverParameter, IList<TrfsPosition> positionen,
            TransfereingangBuchungsergebnis buchungsergebnis)
        {
            for (int i = 0; i < positionen.Count; i = i + _Block)
            {
                var liste = positionen.Skip(i).Take(_Block).ToList();
                _LadeFuer(serverParameter, liste, buchungsergebnis);
            }
        }

        private void _LadeFuer(ServerParameter serverParameter, IList<TrfsPosition> liste,
            TransfereingangBuchungsergebnis buchungsergebnis)
        {
            // The mapper reports problems in AktuelleFehlermeldungen instead of throwing, so that
            // is checked after each call.
            var transfereingang = Mapper.HoleTransferPositionenFuer(serverParameter, liste);
            if (transfereingang == null || Mapper.AktuelleFehlermeldungen.HatFehler())
            {
                // With a null result and no mapper messages, nothing is added and the slice is
                // skipped without an error entry.
                buchungsergebnis.Fehler.AddRange(Mapper.AktuelleFehlermeldungen);
                return;
            }

            buchungsergebnis.TrfsPositionen.AddRange(transfereingang);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt BucheTransfersAsync(ServerParameter serverParameter, string lieferscheinNummer, IReqlService reqlService, Reql requestLog)
        {
            // Only this check runs synchronously; the booking outcome never reaches the caller
            // through the return value.
            FehlerObjekt fehlerObjekt = _PruefeParameterFuerBucheTransfersAsync(serverParameter, lieferscheinNummer);
            if (fehlerObjekt.HatFehler())
            {
                return fehlerObjekt;
            }
            // The lambda captures the arguments. The caller gets an empty FehlerObjekt as soon as
            // the work is started, before the booking completes, and learns of failures only
            // through the request log.
            _TaskRunner.Start(() => _BucheTransfersAsync(serverParameter, lieferscheinNummer, reqlService, requestLog));
            return new FehlerObjekt();
        }

        private FehlerObjekt _PruefeParameterFuerBucheTransfersAsync(ServerParameter serverParameter, string lieferscheinNummer)
        {
            // Only a null serverParameter is rejected; lieferscheinNummer is just inserted into
            // the message, whatever its value.
            FehlerObjekt fehlerObjekt = new FehlerObjekt();
            if (serverParameter == null)
            {
                fehlerObjekt.Add(string.Format(_WinWaResourcenManager["FehlerBeiBuchungDerTransfereingaengen"], lieferscheinNummer));
            }
            return fehlerObjekt;
        }

        /// <summary>
        /// Body of the background job: booker errors and exceptions both end up in fehlerObjekt,
        /// and the finally block turns any error into a request-log update.
        /// </summary>
        internal void _BucheTransfersAsync(ServerParameter serverParameter, string lieferscheinNummer, IReqlService reqlService, Reql requestLog)
        {
            FehlerObjekt fehlerObjekt = new FehlerObjekt();
            try
            {
                fehlerObjekt.AddRange(_TransfereingangBucher.BucheTransfers(serverParameter, lieferscheinNummer));
                if (fehlerObjekt.HatFehler())
                {
                    LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(serverParameter, fehlerObjekt);
                }
            }
            catch (Exception exception)
            {
                // serverParameter was checked as non-null before the job started, so UserId is
                // read directly here.
                LogSchreiber.SchreibeException(LogLevel.Error, exception, serverParameter.UserId,
                    "TrfsPositionImplementation: _BucheTransfersAsync");
                fehlerObjekt.Add(string.Format(_WinWaResourcenManager["FehlerBeiBuchungDerTransfereingaengen"], lieferscheinNummer));
            }
            finally
            {
                if (fehlerObjekt.HatFehler())
                {
                    // The request log gets one generic message per delivery note; the booker's
                    // individual messages are only written to the log above.
                    _HandleError(string.Format(_WinWaResourcenManager["FehlerBeiBuchungDerTransfereingaengen"], lieferscheinNummer), serverParameter, reqlService, requestLog);
                }
            }
        }

        /// <summary>
        /// Changes the given request-log entry in place, setting its exception text and Error
        /// status, then saves it through reqlService.
        /// </summary>
        private void _HandleError(string fehler, ServerParameter serverParameter, IReqlService reqlService, Reql requestLog)
        {
            requestLog.reql_exception = fehler;
            requestLog.Status = ElementStatus.Error;
            reqlService.Speichere(serverParameter, requestLog);
        }
    }
}
