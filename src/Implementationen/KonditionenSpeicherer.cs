/*
 * Saves Akek conditions through the Akek service, then has the Akez service create assignments for
 * the conditions that save returned. Initialisiere hands one database access to both services.
 * Each path that calls a service catches any exception, logs it with the caller's user id and
 * turns it into a FehlerObjekt carrying the exception text, so callers see errors only through the
 * returned object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Basis.Backend;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class KonditionenSpeicherer : IKonditionenSpeicherer
    {
        private readonly IAkekService _AkekService;
        private readonly IAkezService _AkezService;

        public KonditionenSpeicherer()
            : this(new AkekImplementation(), new AkezImplementation())
        {
        }

        public KonditionenSpeicherer(IAkekService akekService, IAkezService akezService)
        {
            _AkekService = akekService;
            _AkezService = akezService;
        }

        /// <summary>
        /// Passes one database access object to both services, so conditions and assignments are
        /// given the same access.
        /// </summary>
        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _AkekService.InitialisiereImplementation(dbZugriff);
            _AkezService.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        /// Speichert Konditionen und erstellt die abhängigen Zuordnungen
        /// </summary>
        public FehlerObjekt SpeichereNeueKonditionenUndErstelleNeueZuordnung(ServerParameter parameter, ErweiterteRabattParameter rabattParameter)
        {
            // A null parameter set is not treated as an error: nothing is saved, and the result is
            // a FehlerObjekt whose EingefuegterSchluessel is set to "0".
            if (rabattParameter == null) return new FehlerObjekt { EingefuegterSchluessel = "0" };
            return _SpeichereNeueKonditionenUndErstelleNeueZuordnung(parameter, rabattParameter);
        }

        private FehlerObjekt _SpeichereNeueKonditionenUndErstelleNeueZuordnung(ServerParameter parameter, ErweiterteRabattParameter rabattParameter)
        {
            try
            {
                // The assignments are built from the list returned by the save, not from the input
                // AkekListe.
                var konditionen = _AkekService.SpeichereKonditionenVonAuftragsbearbeitung(parameter, rabattParameter.AkekListe);
                return _ErstelleNeueZuordnung(parameter, konditionen);
            }
            catch (Exception e)
            {
                // The null check on the parameter keeps the logging call itself from failing; the
                // user id is then passed as string.Empty.
                ElvoNex.LogSchreiber.SchreibeException(e, parameter != null ? parameter.UserId : string.Empty, "IPOS");

                return new FehlerObjekt(e.ToString(), null, default(FehlerNummer));
            }
        }

        /// <summary>
        /// Creates assignments for conditions that are already saved, without saving them first;
        /// exceptions are logged and returned as in the save paths.
        /// </summary>
        public FehlerObjekt ErstelleNeueZuordnung(ServerParameter parameter, List<Akek> konditionen)
        {
            try
            {
                return _ErstelleNeueZuordnung(parameter, konditionen);
            }
            catch (Exception e)
            {
                ElvoNex.LogSchreiber.SchreibeException(e, parameter != null ? parameter.UserId : string.Empty, "IPOS");

                return new FehlerObjekt(e.ToString(), null, default(FehlerNummer));
            }
        }

        private FehlerObjekt _ErstelleNeueZuordnung(ServerParameter parameter, List<Akek> konditionen)
        {
            return _AkezService.ErstelleZuordnungenFuerKonditionen(parameter, konditionen);
        }

        /// <summary>
        /// Speichert die geänderten und neuen Konditionen, erstellt die abhängigen Zuordnungen
        /// </summary>
        public FehlerObjekt SpeichereKonditionen(ServerParameter parameter, List<Akek> konditionen)
        {
            // A null or empty list returns a plain FehlerObjekt without calling either service.
            if (konditionen == null || !konditionen.Any())
                return new FehlerObjekt();
            return _SpeichereKonditionenUndErstelleNeueZuordnung(parameter, konditionen);
        }

        private FehlerObjekt _SpeichereKonditionenUndErstelleNeueZuordnung(ServerParameter parameter, List<Akek> einkaufskonditionen)
        {
            try
            {
                // Saves both changed and new conditions, then builds assignments from the saved
                // result.
                var konditionen = _AkekService.SpeichereKonditionen(parameter, einkaufskonditionen);
                return _ErstelleNeueZuordnung(parameter, konditionen);
            }
            catch (Exception e)
            {
                ElvoNex.LogSchreiber.SchreibeException(e, parameter != null ? parameter.UserId : string.Empty, "IPOS");

                return new FehlerObjekt(e.ToString(), null, default(FehlerNummer));
            }
        }
    }
}
