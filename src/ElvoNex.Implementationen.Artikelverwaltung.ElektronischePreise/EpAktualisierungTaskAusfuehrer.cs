/*
 * Runs the electronic-price update as a scheduled task. It writes a start entry to the log and
 * passes the server parameters to the injected processor. Any error text the processor returns is
 * logged at FATAL level, followed by an end entry. The task argument is not read, and
 * ExportErfolgreich is a constant true.
 */
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.ElektronischePreise
{
    public class EpAktualisierungTaskAusfuehrer : ITaskAusfuehrer
    {
        private readonly IEpVerarbeiter _Verarbeiter;
        public bool ExportErfolgreich { get { return true; } }

        /// <summary>
        /// The default constructor wires in the concrete EpVerarbeiter; the second constructor lets
        /// a test or caller supply its own processor.
        /// </summary>
        public EpAktualisierungTaskAusfuehrer() : this(new EpVerarbeiter()) { }

        public EpAktualisierungTaskAusfuehrer(IEpVerarbeiter verarbeiter)
        {
            _Verarbeiter = verarbeiter;
        }

        public void FuehreAus(Task task, ServerParameter parameter)
        {
            LogSchreiber.SchreibeLogEintrag(LogLevel.INFO, "EpAktualisierung wird gestartet.", parameter.UserId, "EpAktualisierungTaskAusfuehrer");
            var fehler = _Verarbeiter.Verarbeite(parameter);
            _SchreibeLogeintrag(fehler, parameter);
        }

        private void _SchreibeLogeintrag(string fehler, ServerParameter parameter)
        {
            // The processor returns an empty string when nothing failed, so only non-empty text
            // produces a FATAL entry.
            if (!string.IsNullOrEmpty(fehler))
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.FATAL, fehler, parameter.UserId, "EpAktualisierungTaskAusfuehrer");
            }
            // The end entry is written in both cases, after any error entry.
            LogSchreiber.SchreibeLogEintrag(LogLevel.INFO, "EpAktualisierung wurde beendet.", parameter.UserId, "EpAktualisierungTaskAusfuehrer");
        }
    }
}
