/*
 * Runs the Schaufenster article export as a task. It hands the server parameters and the task's
 * last run time to the injected exporter. A null or empty returned text counts as success; any
 * other text is logged as an error under the user id.
 */
using ElvoNex;
using GlobaleDefinitionen;
using Implementationen.Artikelverwaltung;

namespace Implementationen.Schaufenster
{
    /// <summary>
    /// Die Tasks ARTMAN_SCHAUFENSTER_EXPORT (Schuhe.de, SchaufensterArtikelExportierer) und ARTMAN_ELVONEX_SCHAUFENSTER_EXPORT
    /// (ElvoNexSF, ElvoNexSchaufensterArtikelExportierer): exportieren die Schaufensterartikel seit der letzten Ausfuehrung des Tasks.
    /// </summary>
    public class SchaufensterArtikelExportTaskAusfuehrer : ITaskAusfuehrer
    {
        private readonly ISchaufensterArtikelExportierer _Exportierer;

        public SchaufensterArtikelExportTaskAusfuehrer(ISchaufensterArtikelExportierer exportierer)
        {
            _Exportierer = exportierer;
        }

        public bool ExportErfolgreich { get; private set; }

        public void FuehreAus(Task task, ServerParameter parameter)
        {
            var fehler = _Exportierer.Exportiere(parameter, task.task_letzteausfuehrung);
            // This is overwritten on every run, so it reflects only the latest FuehreAus call.
            ExportErfolgreich = string.IsNullOrEmpty(fehler);
            if (!ExportErfolgreich)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, fehler, parameter.UserId, nameof(SchaufensterArtikelExportTaskAusfuehrer));
            }
        }
    }
}
