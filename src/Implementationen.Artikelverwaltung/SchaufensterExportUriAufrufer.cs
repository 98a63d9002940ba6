namespace Implementationen.Artikelverwaltung
{
    using System;
    using System.Net;
    using ElvoNex;
    using Implementationen.Basisoperationen;
    using GlobaleDefinitionen;

    /// <summary>
    /// Erledigt den Aufruf der Uri für die Information des Schaufensters.
    /// </summary>
    public class SchaufensterExportUriAufrufer : ISchaufensterExportUriAufrufer
    {
        /// <summary>
        /// Uri, status and parameters are stored per call, so one instance must not serve
        /// concurrent calls.
        /// </summary>
        private readonly IApplicationSettings _ApplicationSettings;
        private readonly IUriAufrufer _UriAufrufer;
        private string _Uri;
        private ServerParameter _ServerParameter;
        private string _MansIlnummer;
        private HttpStatusCode _Status;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SchaufensterExportUriAufrufer"/>-Klasse.
        /// </summary>
        public SchaufensterExportUriAufrufer()
            : this(new ApplicationSettings(), new UriAufrufer())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SchaufensterExportUriAufrufer"/>-Klasse.
        /// </summary>
        /// <param name="applicationSettings">Die Instanz der IApplicationSettings.</param>
        /// <param name="uriAufrufer">Der Instanz des IUriAufrufer.</param>
        public SchaufensterExportUriAufrufer(IApplicationSettings applicationSettings, IUriAufrufer uriAufrufer)
        {
            _ApplicationSettings = applicationSettings;
            _UriAufrufer = uriAufrufer;
        }

        /// <summary>
        /// Informiert das Schaufenster.
        /// </summary>
        /// <param name="serverParameter">Die SErverparameter.</param>
        /// <param name="mansIlnummer">Die ILN-Nummer.</param>
        public void InformiereSchaufenster(ServerParameter serverParameter, string mansIlnummer)
        {
            _PruefeUndSpeichereParameter(serverParameter, mansIlnummer);
            _FuehreDenUriAufrufDurch();
        }

        /// <summary>
        /// Prüft die übergebenen Parameter und speichert sie.
        /// </summary>
        /// <param name="serverParameter">Die Instanz des Serverparameters.</param>
        /// <param name="mansIlnummer">Die ILN-Nummer.</param>
        private void _PruefeUndSpeichereParameter(ServerParameter serverParameter, string mansIlnummer)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException(nameof(serverParameter));
            }

            // A null value gets ArgumentNullException and an empty string gets ArgumentException,
            // so callers can tell the two cases apart.
            if (mansIlnummer == null)
            {
                throw new ArgumentNullException(nameof(mansIlnummer));
            }

            if (string.IsNullOrEmpty(mansIlnummer))
            {
                throw new ArgumentException(nameof(mansIlnummer));
            }

            _ServerParameter = serverParameter;
            _MansIlnummer = mansIlnummer;
        }

        /// <summary>
        /// Führt den Uri-Aufruf durch.
        /// </summary>
        private void _FuehreDenUriAufrufDurch()
        {
            _ErmittleDieVollstaendigeUri();
            _RufeDieUriAuf();
            // The server response is logged before the status is checked, so the response of a
            // failed call is still logged.
            _LoggeDieAntwortVomServer();

            if (_GabEsProblemeBeimAufruf())
            {
                // Despite its name, this throws. Every status other than 200 OK, including other
                // 2xx codes, reaches the caller as an exception.
                _LoggeDenFehler();
            }
        }

        /// <summary>
        /// Ermittelt die vollständige Uri inkl. der ILN-Nummer.
        /// </summary>
        private void _ErmittleDieVollstaendigeUri()
        {
            // The ILN number is appended without a separator. For example, the prefix "abc/" and
            // the number "123" give "abc/123", so the setting must end accordingly.
            _Uri = $"{_ApplicationSettings.SchaufensterUploadUri()}{_MansIlnummer}";
        }

        /// <summary>
        /// Ruft die Uri auf.
        /// </summary>
        private void _RufeDieUriAuf()
        {
            _Status = _UriAufrufer.RufeAuf(_Uri);
        }

        /// <summary>
        /// Loggt die Antwort vom Server.
        /// </summary>
        private void _LoggeDieAntwortVomServer()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Information, _UriAufrufer.Antwort, _ServerParameter.UserId, nameof(SchaufensterExportUriAufrufer));
        }

        /// <summary>
        /// Löst eine Ausnahme für den fehlgeschlagenen Aufruf aus.
        /// </summary>
        private void _LoggeDenFehler()
        {
            throw new Exception($"Die Uri {_Uri} konnte nicht aufgerufen werden.");
        }

        /// <summary>
        /// Gibt an, ob es Fehler beim Uri-Aufruf gab.
        /// </summary>
        /// <returns>Gibt True zurück, wenn es Fehler gab, ansonsten false.</returns>
        private bool _GabEsProblemeBeimAufruf()
        {
            return _Status != HttpStatusCode.OK;
        }
    }
}
