/*
 * Runs the manual-article export as a scheduled task. It logs the start, hands the task's last-run
 * time to the injected exporter, and then logs any error text the exporter returns before the end
 * message. The parameterless constructor gets the exporter from ArtikelverwaltungFabrik; the other
 * constructor takes it directly.
 */
using GlobaleDefinitionen;
using GlobaleDefinitionen.Fabriken;
using static ElvoNex.LogSchreiber;

namespace ElvoNex.Implementationen.Artikelverwaltung.ExportManuelleArtikel
{
    public class ExportManuelleArtikelTaskAusfuehrer : ITaskAusfuehrer
    {
        private readonly IManuelleArtikelExportierer _Exportierer;

        /// <summary>
        /// Returns true no matter what FuehreAus did.
        /// </summary>
        public bool ExportErfolgreich => true;

        public ExportManuelleArtikelTaskAusfuehrer() : this(ArtikelverwaltungFabrik.Invoke().Erzeuge<IManuelleArtikelExportierer>())
        {
            
        }

        public ExportManuelleArtikelTaskAusfuehrer(IManuelleArtikelExportierer exportierer)
        {
            _Exportierer = exportierer;
        }

        public void FuehreAus(Task task, ServerParameter parameter)
        {
            SchreibeLogEintrag(LogLevel.INFO, "Der ExportManuelleArtikel wird gestartet.", parameter.UserId, nameof(ExportManuelleArtikelTaskAusfuehrer));

            // The exporter returns an error text instead of throwing. An empty string means
            // success.
            var fehler = _Exportierer.Exportiere(parameter, task.task_letzteausfuehrung);

            _SchreibeLogeintrag(fehler, parameter);            
        }

        private void _SchreibeLogeintrag(string fehler, ServerParameter parameter)
        {
            // An error is logged before the end message, so the end message is written in both
            // cases.
            if (!string.IsNullOrEmpty(fehler))
            {
                SchreibeLogEintrag(LogLevel.ERROR, fehler, parameter.UserId, nameof(ExportManuelleArtikelTaskAusfuehrer));
            }
            SchreibeLogEintrag(LogLevel.INFO, "Der ExportManuelleArtikel wurde beendet.", parameter.UserId, nameof(ExportManuelleArtikelTaskAusfuehrer));
        }
    }
}
