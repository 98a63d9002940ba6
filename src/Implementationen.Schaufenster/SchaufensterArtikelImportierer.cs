namespace Implementationen.Schaufenster
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElvoNex;
    using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
    using GlobaleDefinitionen;

    /// <summary>
    /// Importiert die Schaufensterdaten.
    /// </summary>
    public class SchaufensterArtikelImportierer : ISchaufensterArtikelImportierer
    {
        /// <summary>
        /// Opti des Zeitpunkts der letzten Ausführung.
        /// </summary>
        private const int _OptionsNrLetzteAusfuehrung = 5300;

        /// <summary>
        /// Die Instanz des OptiService.
        /// </summary>
        private readonly IOptiService _OptiService;

        /// <summary>
        /// Die Instanz des SchaufensterArtikelAktualisierer.
        /// </summary>
        private readonly ISchaufensterArtikelAktualisierer _SchaufensterArtikelAktualisierer;

        /// <summary>
        /// Die Instanz des ArtikelZuSchaufensterZuordner.
        /// </summary>
        private readonly IArtikelZuSchaufensterZuordner _ArtikelZuSchaufensterZuordner;

        /// <summary>
        /// Der Serverparameter.
        /// </summary>
        private ServerParameter _Parameter;

        /// <summary>
        /// Die Opti mit dem Zeitpunkt der letzten Ausführung.
        /// </summary>
        private Opti _OptionLetzteAusfuehrung;

        /// <summary>
        /// Das Datum der letzten Ausführung.
        /// </summary>
        private DateTime _DatumLetzteAusfuehrung;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SchaufensterArtikelImportierer"/>-Klasse.
        /// </summary>
        public SchaufensterArtikelImportierer()
            : this(new OptiImplementation(), new SchaufensterArtikelAktualisierer(), new ArtikelZuSchaufensterZuordner())
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SchaufensterArtikelImportierer"/>-Klasse.
        /// </summary>
        /// <param name="optiService">Die Opti-Zugriffsklasse.</param>
        /// <param name="schaufensterArtikelAktualisierer">Das ISchaufensterArtikelAktualisierer-Objekt.</param>
        /// <param name="artikelZuSchaufensterZuordner">Das IArtikelZuSchaufensterZuordner-Objekt.</param>
        public SchaufensterArtikelImportierer(IOptiService optiService, ISchaufensterArtikelAktualisierer schaufensterArtikelAktualisierer, IArtikelZuSchaufensterZuordner artikelZuSchaufensterZuordner)
        {
            _OptiService = optiService;
            _SchaufensterArtikelAktualisierer = schaufensterArtikelAktualisierer;
            _ArtikelZuSchaufensterZuordner = artikelZuSchaufensterZuordner;
        }

        /// <summary>
        /// Der Standarddatumswert.
        /// </summary>
        private readonly DateTime _Standarddatum = new DateTime(2010, 1, 1);

        /// <summary>
        /// Das aktuelle Datum.
        /// </summary>
        protected Func<DateTime> _AktuellesDatum = () => DateTime.Now;

        /// <summary>
        /// Importiert die Schaufensterdaten.
        /// </summary>
        /// <param name="parameter">Die Serverparameter.</param>
        /// <returns>Gibt ggf. eine Fehlermeldung zurück.</returns>
        public string Importiere(ServerParameter parameter)
        {
            // Stores the parameter, and throws for null before any option is read.
            _PruefeParameter(parameter);
            FehlerObjekt fehlerobjekt = _Importiere();
            // On a failed import, neither the timestamp nor the article assignment is updated. The
            // next run then starts again from the old date.
            if (fehlerobjekt.HatFehler())
            {
                _SchreibeLogeintragFuerFehler(fehlerobjekt);
                return "Beim Import der Schaufensterartikel sind Fehler aufgetreten.";
            }

            // The timestamp is stored before the assignment. A later failure of the assignment
            // therefore does not cause the import to repeat.
            _SpeichereLetzteErfolgreicheAusfuehrung();
            // Exceptions from the assignment are only logged, and Importiere still reports success
            // with an empty string.
            _AktualisiereArtikelzuordnungen();
            return string.Empty;
        }

        /// <summary>
        /// Importiert die Schaufensterdaten.
        /// </summary>
        /// <returns>Gibt ggf. eine Fehlermeldung zurück.</returns>
        private FehlerObjekt _Importiere()
        {
            // The option must be loaded first, because the date is derived from it and the save
            // step writes back into the same object.
            _HoleOption();
            _SetzeDatumDerLetztenAusfuehrung();
            return _SchaufensterArtikelAktualisierer.Aktualisiere(_Parameter, _DatumLetzteAusfuehrung);
        }

        /// <summary>
        /// Holt die Opti für den Zeitpunkt der letzten Ausführung.
        /// </summary>
        private void _HoleOption()
        {
            Filterkriterium optionsfilter = _ErstelleOptionsfilter();
            // Only the first matching option is used.
            _OptionLetzteAusfuehrung = _OptiService.HoleAlleFuerFilter(_Parameter, new List<Filterkriterium> { optionsfilter })
                .FirstOrDefault();

            // A missing option is only logged. The import still runs, using the default date.
            if (_OptionLetzteAusfuehrung == null)
            {
                _SchreibeLogEintragFuerFehlendeOption();
            }
        }

        /// <summary>
        /// Erstellt den Filter für die Option.
        /// </summary>
        /// <returns>Gibt den Filter zurück.</returns>
        private Filterkriterium _ErstelleOptionsfilter()
        {
            return new Filterkriterium
            {
                Filtertyp = Filtertyp.Integer,
                Operator = Operator.Gleich,
                Tabellenfeld = "opti_option",
                Wert = _OptionsNrLetzteAusfuehrung
            };
        }

        /// <summary>
        /// Schreibt einen Logeintrag für die fehlende Option.
        /// </summary>
        private void _SchreibeLogEintragFuerFehlendeOption()
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, $"Die Option {_OptionsNrLetzteAusfuehrung} konnte nicht ermittelt werden.", _Parameter.UserId, "IPOS");
        }

        /// <summary>
        /// Setzt das Datum der letzten Ausführung.
        /// </summary>
        private void _SetzeDatumDerLetztenAusfuehrung()
        {
            if (_OptionLetzteAusfuehrung == null)
            {
                // Without the option, the import always starts from the fixed default date of 1
                // January 2010.
                _DatumLetzteAusfuehrung = _Standarddatum;
                return;
            }

            // On failure, TryParse overwrites the out value with DateTime.MinValue, so the default
            // date has to be set again. Parsing uses the current culture and must accept the
            // format written back when saving.
            if (!DateTime.TryParse(_OptionLetzteAusfuehrung.opti_wert, out _DatumLetzteAusfuehrung))
            {
                _DatumLetzteAusfuehrung = _Standarddatum;
            }
        }

        /// <summary>
        /// Speichert den Zeitpunkt der letzten Ausführung.
        /// </summary>
        private void _SpeichereLetzteErfolgreicheAusfuehrung()
        {
            // A missing option is never created. Until it exists, every run uses the default date.
            if (_OptionLetzteAusfuehrung == null)
            {
                return;
            }

            // The local time after the import is stored, not the time the import started. The
            // format is "dd.MM.yyyy HH:mm:ss".
            _OptionLetzteAusfuehrung.opti_wert = _AktuellesDatum().ToString("dd.MM.yyyy HH:mm:ss");
            FehlerObjekt fehlerobjekt = _OptiService.Speichere(_Parameter, _OptionLetzteAusfuehrung);
            // A failed save is only logged. The import still counts as successful, and the next
            // run uses the old date.
            if (fehlerobjekt.HatFehler())
            {
                _SchreibeLogeintragFuerFehler(fehlerobjekt);
            }
        }

        /// <summary>
        /// Aktualisiert die Artikelzuordnungen für Schaufenster.
        /// </summary>
        private void _AktualisiereArtikelzuordnungen()
        {
            try
            {
                // Runs only after a successful import.
                _ArtikelZuSchaufensterZuordner.OrdneArtikelDemSchaufensterZu(_Parameter);
            }
            catch (Exception ex)
            {
                _SchreibeLogeintragFuerException(ex);
            }
        }

        /// <summary>
        /// Schreibt einen Logeintrag für den Fehler.
        /// </summary>
        /// <param name="fehler">Das FehlerObjekt.</param>
        private void _SchreibeLogeintragFuerFehler(FehlerObjekt fehler)
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, fehler.ToString(), _Parameter.UserId, "IPOS");
        }

        /// <summary>
        /// Schreibt einen Logeintrag für die Exception.
        /// </summary>
        /// <param name="ex">Die Exception.</param>
        private void _SchreibeLogeintragFuerException(Exception ex)
        {
            LogSchreiber.SchreibeException(ex, _Parameter.UserId, "IPOS");
        }

        /// <summary>
        /// Prüft die Übergegebenen Parameter Parameter.
        /// </summary>
        /// <param name="parameter">Die Serverparameter.</param>
        private void _PruefeParameter(ServerParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            _Parameter = parameter;
        }
    }
}
